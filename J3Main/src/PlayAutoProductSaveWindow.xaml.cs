/*
 * Loads one product by its master code into a form and an options grid, lets the user edit it, and
 * sends it back as JSON. Window_Loaded runs InitControls and InitSpread, then LoadDataTable, which
 * fills m_dtTable through m_ModPlayAuto.PlayAutoSyncProdSearch. RefreshData then copies row 0 into
 * the product controls and every row into the options grid. On save, IsValid gates
 * SendTextPlayAuto, which builds the JSON by string concatenation and posts it through
 * UpdatePlayAutoMallJson; on success it writes the form back into m_dtTable. m_dtTable is the
 * saved baseline that UpdateCheck compares against when Window_Closing decides whether to ask
 * before closing.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.Modules;

using J3Main.DbObject;

using MjLib;
using MjWpfControls;

namespace J3Main
{
    /// <summary>
    /// PlayAutoProductSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PlayAutoProductSaveWindow : Window
    {
        /// <summary>
        /// Code of the product to load. It is read only in Window_Loaded, which passes it to
        /// LoadDataTable, so it must be set before the window is shown.
        /// </summary>
        public string sMasterCode { get; set; }
        public string FirstFocusFieldName { private get; set; }

        /// <summary>
        /// Result of the product search. Row 0 holds the product fields, and each row also holds
        /// one option's columns. It stays null until LoadDataTable succeeds, serves as the baseline
        /// UpdateCheck compares against, and is overwritten field by field after a successful save.
        /// </summary>
        private DataTable m_dtTable = null;
        /// <summary>
        /// Per-user form settings, keyed by this window's type name; its ID keys m_cfgGrid.
        /// </summary>
        private IConfigManager m_cfgForm = null;
        /// <summary>
        /// Grid settings shared by both grids through SetMjStyle in InitSpread.
        /// </summary>
        private IConfigManager m_cfgGrid = null;

        /// <summary>
        /// Taken from ModPlayAuto.Instance in the constructor; used both to load the product and to
        /// send it back.
        /// </summary>
        ModPlayAuto m_ModPlayAuto;

        /// <summary>
        /// Shown in Window_Loaded with three steps and advanced once per stage. Every exit path of
        /// Window_Loaded closes it, including the failure paths, so no dialog is left open over a
        /// closed window.
        /// </summary>
        private MjWpfForms.ProgressDialog progWin = new MjWpfForms.ProgressDialog();

        public PlayAutoProductSaveWindow()
        {
            InitializeComponent();

            m_ModPlayAuto = ModPlayAuto.Instance;

            // The form config has to be fetched first, because its GetID() value is the key for
            // the grid config on the next line.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void cmbTaxType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Switches the origin inputs on the first character of the selected value, then reloads
        /// the second-level origin list from that same character. The handler assumes a selection
        /// exists: a null SelectedValue or an empty value would throw from ToString or Substring.
        /// </summary>
        private void cmbOrigin_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //원산지 콤보
            string strManuType;

            strManuType = cmbOrigin.SelectedValue.ToString().Substring(0, 1);


            // A "Z" prefix shows the free-text origin name and hides both lower combos; any other
            // prefix does the reverse. IsValid and SendTextPlayAuto then read whichever inputs
            // match the chosen category.
            switch (strManuType)
            {
                case "Z":
                    txtOriginName.Visibility = Visibility.Visible;
                    cmbOrigin2.Visibility = Visibility.Hidden;
                    cmbOrigin3.Visibility = Visibility.Hidden;
                    break;
                default:
                    txtOriginName.Visibility = Visibility.Hidden;
                    cmbOrigin2.Visibility = Visibility.Visible;
                    cmbOrigin3.Visibility = Visibility.Visible;
                    break;
            }

            // cmbOrigin2 is refilled even when it is hidden, so its items always belong to the
            // current first-level choice.
            var cmboCode1 = cmbOrigin.SelectedValue.ToString().Substring(0, 1);
            FillComboBoxUtil.Fill(cmbOrigin2, PlayAutoKeyTable.GetFillComboBoxData_MadeIn2(cmboCode1));

        }

        private void cmbOrigin2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The guard skips the case where the list has no selection, for example right after it
            // was refilled. The first three characters of the selected value pick the third-level
            // list, so a value shorter than three characters would throw.
            if (cmbOrigin2.SelectedIndex > -1)
            {
                var cmboCode1 = cmbOrigin2.SelectedValue.ToString().Substring(0, 3);
                FillComboBoxUtil.Fill(cmbOrigin3, PlayAutoKeyTable.GetFillComboBoxData_MadeIn3(cmboCode1));
            }
        }

        private void cmbCustType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void cmbKeyWord_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void cmbDelivType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void dataGrid_Slave_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {

        }

        /// <summary>
        /// [OK] 버튼 이벤트
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // When IsValid fails it has already shown a message, so nothing is sent.
            if (!IsValid())
            {
                return;
            }

            SendTextPlayAuto();

        }

        #region for save

        /// <summary>
        /// JsonConvert.ToString returns a complete quoted JSON string literal with escapes applied;
        /// removing its first and last characters leaves only the escaped body, which callers wrap
        /// in their own quotes. Null becomes empty. Example: He said "hi" becomes "He said \"hi\""
        /// from JsonConvert, and this returns He said \"hi\".
        /// </summary>
        private static string JsonEsc(string s)
        {
            var q = Newtonsoft.Json.JsonConvert.ToString(s ?? "");
            return q.Substring(1, q.Length - 2);
        }

        /// <summary>
        /// Checks, in this order, the product name, origin, tax type, price and quantity. The first
        /// failure shows a message, usually focuses the field, and returns false. Only emptiness is
        /// checked; the price and quantity texts are not parsed here.
        /// </summary>
        bool IsValid()
        {
            //상품명 필수
            if (txtName.Text == "")
            {
                MsgBox.ShowInformation("상품명이 입력되지 않았습니다.\n\n상품명을 입력해 주십시오.", GMod.GetApplicationProductName());
                txtName.Focus();
                return false;
            }

            // The origin branch compares the displayed text, so these literals must match the
            // items that GetFillComboBoxData_MadeIn1 puts in cmbOrigin. "기타" needs the free-text
            // name, "국내" or "해외" need both lower combos, and any other text, including empty,
            // fails.
            if (cmbOrigin.Text == "기타")
            {
                if (txtOriginName.Text == "")
                {
                    MsgBox.ShowInformation("원산지 정보가 입력되지 않았습니다.\n\n원산지 정보를 입력해 주십시오.", GMod.GetApplicationProductName());
                    txtOriginName.Focus();
                    return false;
                }
            }
            else if (cmbOrigin.Text == "국내" || cmbOrigin.Text == "해외")
            {
                if (cmbOrigin2.Text == "" || cmbOrigin3.Text == "")
                {
                    MsgBox.ShowInformation("원산지 정보가 입력되지 않았습니다.\n\n원산지 정보를 입력해 주십시오.", GMod.GetApplicationProductName());
                    return false;
                }
            }
            else
            {
                // This branch and the two-combo branch leave focus where it is.
                MsgBox.ShowInformation("원산지 정보가 입력되지 않았습니다.\n\n원산지 정보를 입력해 주십시오.", GMod.GetApplicationProductName());
                return false;
            }

            //과세 여부 확인
            if (cmbTaxType.Text == "")
            {
                MsgBox.ShowInformation("과세 정보가 입력되지 않았습니다.\n\n과세 정보를 입력해 주십시오.", GMod.GetApplicationProductName());
                cmbTaxType.Focus();
                return false;
            }

            //판매가
            if (txtPrice.Text == "" )
            {
                MsgBox.ShowInformation("판매가 정보가 입력되지 않았습니다.\n\n판매가 정보를 입력해 주십시오.", GMod.GetApplicationProductName());
                txtPrice.Focus();
                return false;
            }

            //수량
            if (txtQty.Text == "")
            {
                MsgBox.ShowInformation("판매수량 정보가 입력되지 않았습니다.\n\n판매수량 정보를 입력해 주십시오.", GMod.GetApplicationProductName());
                txtQty.Focus();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true when the form still matches m_dtTable, meaning there are no unsaved edits,
        /// and false on the first difference. Any exception, such as a null table or a missing
        /// column, also yields false, which makes Window_Closing ask before closing.
        /// </summary>
        bool UpdateCheck()
        {
            try
            {
                // An empty code box counts as unchanged. Window_Loaded clears the box when
                // RefreshData fails, so the window can close without a prompt.
                if (txtMasterCode.Text == "")
                {
                    return true;
                }

                //상품코드
                if (m_dtTable.Rows[0]["mastercode"].ToString() != txtMasterCode.Text) return false;

                //상품명
                if (m_dtTable.Rows[0]["prodname"].ToString() != txtName.Text) return false;

                //모델
                if (m_dtTable.Rows[0]["model"].ToString() != txtModel.Text) return false;

                //브랜드
                if (m_dtTable.Rows[0]["brand"].ToString() != txtBrand.Text) return false;

                //제조사
                if (m_dtTable.Rows[0]["maker"].ToString() != txtMadeComp.Text) return false;

                //과세 
                string strTax;
                // A stored "Y" maps to "과세" and anything else to "면세", so the comparison is made
                // against the combo's display text. SendTextPlayAuto applies the reverse mapping
                // on save.
                strTax = (m_dtTable.Rows[0]["taxtype"].ToString() == "Y") ? "과세" : "면세";
                if (strTax != cmbTaxType.Text) return false;

                //원산지 
                var cmboOrigin = m_dtTable.Rows[0]["madein"].ToString();
                string ObroraCode = string.Empty;
                string PosCode = string.Empty;
                string PosItemCode = string.Empty;

                // The origin is stored as "category=second=third" or "category=name". For example,
                // "국내=A=B" is compared part by part with the three combos, while "기타=X" is
                // compared with cmbOrigin and txtOriginName. A value without "=" throws on [1],
                // and the catch returns false.
                if (cmboOrigin.Split('=').Count() >= 3)
                {
                    ObroraCode = cmboOrigin.Split('=')[0];
                    PosCode = cmboOrigin.Split('=')[1];
                    PosItemCode = cmboOrigin.Split('=')[2];
                    if (ObroraCode != cmbOrigin.Text) return false;
                    if (PosCode != cmbOrigin2.Text) return false;
                    if (PosItemCode != cmbOrigin3.Text) return false;
                }
                else
                {
                    ObroraCode = cmboOrigin.Split('=')[0];
                    PosCode = cmboOrigin.Split('=')[1];
                    if (ObroraCode != cmbOrigin.Text) return false;
                    if (PosCode != txtOriginName.Text) return false;
                }

                //홍보 문구
                if (m_dtTable.Rows[0]["prodnamead"].ToString() != txtPromo.Text) return false;

                //검색키워드1
                if (m_dtTable.Rows[0]["keyword1"].ToString() != txtKeyWord1.Text) return false;

                //검색키워드2
                if (m_dtTable.Rows[0]["keyword2"].ToString() != txtKeyWord2.Text) return false;

                //검색키워드3
                if (m_dtTable.Rows[0]["keyword3"].ToString() != txtKeyWord3.Text) return false;

                //검색키워드4
                if (m_dtTable.Rows[0]["keyword4"].ToString() != txtKeyWord4.Text) return false;

                //검색키워드5
                if (m_dtTable.Rows[0]["keyword5"].ToString() != txtKeyWord5.Text) return false;

                //사은품
                if (m_dtTable.Rows[0]["bonus"].ToString() != txtGift.Text) return false;

                //판매가
                if (m_dtTable.Rows[0]["price"].ToString().Replace(",", "") != txtPrice.Text.Replace(",", "")) return false;

                //정상가
                if (m_dtTable.Rows[0]["streetprice"].ToString().Replace(",", "") != txtStreetPrice.Text.Replace(",", "")) return false;

                //원가
                if (m_dtTable.Rows[0]["costprice"].ToString().Replace(",", "") != txtCostPrice.Text.Replace(",", "")) return false;

                //공급가
                if (m_dtTable.Rows[0]["supplyprice"].ToString().Replace(",", "") != txtSupplyPrice.Text.Replace(",", "")) return false;

                //수량
                if (m_dtTable.Rows[0]["count"].ToString().Replace(",", "") != txtQty.Text.Replace(",", "")) return false;

                //배송방식 
                if (m_dtTable.Rows[0]["delivmethod"].ToString() != cmbDelivType.Text) return false;

                //배송비
                if (m_dtTable.Rows[0]["delivprice"].ToString().Replace(",", "") != txtDelivPrice.Text.Replace(",", "")) return false;

                // Options are compared only when the product has an option select type. Table row
                // i is matched against grid row i by position, so a reordered grid also counts as
                // a change.
                if (m_dtTable.Rows[0]["OptSelectType"].ToString() != "")
                {
                    for (int i = 0; i < m_dtTable.Rows.Count; i++)
                    {
                        DataRow dr = m_dtTable.Rows[i];
                        if (dr["optcode"].ToString() != dataGrid_Opt.GetCellValue(i, col_opt_optcode).ToString()) return false;
                        if (dr["opttype"].ToString() != dataGrid_Opt.GetCellValue(i, col_opt_opttype).ToString()) return false;
                        if (dr["optname"].ToString() != dataGrid_Opt.GetCellValue(i, col_opt_opname).ToString()) return false;
                        if (dr["opttitle1"].ToString() != dataGrid_Opt.GetCellValue(i, col_opt_opttitle1).ToString()) return false;
                        if (dr["opt1"].ToString() != dataGrid_Opt.GetCellValue(i, col_opt_opt1).ToString()) return false;
                        if (dr["opttitle2"].ToString() != dataGrid_Opt.GetCellValue(i, col_opt_opttitle2).ToString()) return false;
                        if (dr["opt2"].ToString() != dataGrid_Opt.GetCellValue(i, col_opt_opt2).ToString()) return false;
                        if (dr["opttitle3"].ToString() != dataGrid_Opt.GetCellValue(i, col_opt_opttitle3).ToString()) return false;
                        if (dr["opt3"].ToString() != dataGrid_Opt.GetCellValue(i, col_opt_opt3).ToString()) return false;
                        // The grid holds these cells as double or int, so their ToString form (for
                        // example 1500.0 shows as "1500") is compared with the stored text. After
                        // a save, SendTextPlayAuto stores exactly that form, so the next check
                        // matches.
                        if (dr["optprice"].ToString() != dataGrid_Opt.GetCellValue(i, col_opt_optprice).ToString().Replace(",", "")) return false;
                        if (dr["optstock"].ToString() != dataGrid_Opt.GetCellValue(i, col_opt_stock).ToString().Replace(",", "")) return false;
                        if (dr["optweight"].ToString() != dataGrid_Opt.GetCellValue(i, col_opt_weight).ToString().Replace(",", "")) return false;
                        if (dr["optsoldout"].ToString() != dataGrid_Opt.GetCellValue(i, col_opt_soldout).ToString().Replace(",", "")) return false;
                        if (dr["optbarcode_user"].ToString() != dataGrid_Opt.GetCellValue(i, col_opt_barcode).ToString()) return false;
                        if (dr["optmanage_code"].ToString() != dataGrid_Opt.GetCellValue(i, col_opt_managecode).ToString()) return false;
                    }
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 플레이오토에 상품정보 저장
        /// </summary>
        void SendTextPlayAuto()
        {
            try
            {
                #region json으로 구성(샘플)
                var strJson = string.Empty;
                strJson += "{";

                // Formats as "true", the JSON spelling of a boolean, inside the JSON text.
                strJson += "\"UseNoEditSlave" + string.Format("\": {0},", "true");
                strJson += "\"data\": [";
                strJson += "{";

                strJson += "\"MasterCode\": \"" + JsonEsc(txtMasterCode.Text) + "\",";
                strJson += "\"ProdName\": \"" + JsonEsc(txtName.Text) + "\",";
                strJson += "\"ProdNameShort\": \"" + JsonEsc(txtSName.Text) + "\",";
                strJson += "\"Model\": \"" + JsonEsc(txtModel.Text) + "\",";
                strJson += "\"Brand\": \"" + JsonEsc(txtBrand.Text) + "\",";
                strJson += "\"Maker\": \"" + JsonEsc(txtMadeComp.Text) + "\",";

                //과세구분
                switch (cmbTaxType.SelectedIndex)
                {
                    case 0:
                        strJson += "\"TaxType\": \"Y\",";
                        break;
                    case 1:
                        strJson += "\"TaxType\": \"N\",";
                        break;
                }

                // Index 2 is the third item of the first origin combo; the value sent for it is
                // "category=name", matching the local copy stored after save.
                if (cmbOrigin.SelectedIndex == 2)
                {
                    strJson += "\"MadeIn\": \"" + JsonEsc(cmbOrigin.Text + "=" + txtOriginName.Text) + "\",";
                }
                else
                {
                    strJson += "\"MadeIn\": \"" + JsonEsc(cmbOrigin.Text + "=" + cmbOrigin2.Text + "=" + cmbOrigin3.Text) + "\",";
                }

                //제조일 유효기간
                if (dtpMadeDate.Text == "")
                {
                    strJson += "\"MadeDate\": \"0001-01-01\",";
                }
                else
                {
                    strJson += "\"MadeDate\": \"" + dtpMadeDate.Text + "\",";
                }

                // Index 0 of cmbEffDate means a real expiry date taken from dtpEffDate, which
                // cmbEffDate_SelectionChanged shows only at that index. Any other item sends the
                // combo's own text. RefreshData applies the reverse rule when it loads.
                if (cmbEffDate.SelectedIndex == 0)
                {
                    if (dtpEffDate.Text == "")
                    {
                        strJson += "\"ExprDate\": \"0001-01-01\",";
                    }
                    else
                    {
                        strJson += "\"ExprDate\": \"" + dtpEffDate.Text + "\",";

                    }
                    
                }
                else
                {
                    strJson += "\"ExprDate\": \"" + JsonEsc(cmbEffDate.Text) + "\",";
                }

                //홍보문구
                strJson += "\"ProdNameAd\": \"" + JsonEsc(txtPromo.Text) + "\",";

                //검색키워드
                strJson += "\"Keyword1\": \"" + JsonEsc(txtKeyWord1.Text) + "\",";
                strJson += "\"Keyword2\": \"" + JsonEsc(txtKeyWord2.Text) + "\",";
                strJson += "\"Keyword3\": \"" + JsonEsc(txtKeyWord3.Text) + "\",";
                strJson += "\"Keyword4\": \"" + JsonEsc(txtKeyWord4.Text) + "\",";
                strJson += "\"Keyword5\": \"" + JsonEsc(txtKeyWord5.Text) + "\",";

                //사은품
                strJson += "\"Bonus\": \"" + JsonEsc(txtGift.Text) + "\",";

                //판매가
                strJson += "\"Price\": \"" + txtPrice.Text.Replace(",","") + "\",";

                //정상가
                strJson += "\"StreetPrice\": \"" + txtStreetPrice.Text.Replace(",", "") + "\",";

                //원가
                strJson += "\"CostPrice\": \"" + txtCostPrice.Text.Replace(",", "") + "\",";

                //공급가
                strJson += "\"SupplyPrice\": \"" + txtSupplyPrice.Text.Replace(",", "") + "\",";
                
                //수량 
                strJson += "\"Count\": \"" + txtQty.Text.Replace(",", "") + "\",";

                //배송방식
                strJson += "\"DelivMethod\": \"" + JsonEsc(cmbDelivType.Text) + "\",";

                //배송비
                strJson += "\"DelivPrice\": \"" + txtDelivPrice.Text.Replace(",", "")+ "\",";

                // The option select type is always sent as "SM", whatever value was loaded.
                strJson += "\"OptSelectType\": \"SM\",";

                //옵션
                strJson += "\"Opts\": ";

                strJson += "[";
                // Loops item from 0 to VisibleRowCount - 1 and passes item as the row argument to
                // GetCellValue, so only the rows the grid counts as visible are sent.
                for (int item = 0; item < dataGrid_Opt.VisibleRowCount; item++)
                {
                    var sOpt_code = dataGrid_Opt.GetCellValue(item, "optcode").ToString(); //옵션코드(숫자로만)
                    var sOpt_type = dataGrid_Opt.GetCellValue(item, "opttype").ToString(); //옵션 타입(상품 옵션 구분: S: 단독형, C: 조합형, F: 추가형)
                    var sOpt_title1 = dataGrid_Opt.GetCellValue(item, "opttitle1").ToString(); //옵션 제목1
                    var sOpt_opt1 = dataGrid_Opt.GetCellValue(item, "opt1").ToString(); //옵션 값1
                    var sOpt_opttitle2 = dataGrid_Opt.GetCellValue(item, "opttitle2").ToString(); //옵션 제목2
                    var sOpt_opt2 = dataGrid_Opt.GetCellValue(item, "opt2").ToString(); //옵션 값2
                    var sOpt_opttitle3 = dataGrid_Opt.GetCellValue(item, "opttitle3").ToString(); //옵션 제목3
                    var sOpt_opt3 = dataGrid_Opt.GetCellValue(item, "opt3").ToString(); //옵션 값3
                    // Direct unboxing casts need the exact cell types. RefreshData creates
                    // optprice as double and optstock and optsoldout as int, so changing those
                    // column types there breaks these casts and the save fails through the catch.
                    var dOpt_price = (double)dataGrid_Opt.GetCellValue(item, "optprice"); //옵션 추가가격
                    var nOpt_stock = (int)dataGrid_Opt.GetCellValue(item, "optstock"); //옵션 가용수량
                    var dOpt_weight = Convert.ToDouble(dataGrid_Opt.GetCellValue(item, "optweight")); //옵션무게?
                    var nOpt_soldout = (int)dataGrid_Opt.GetCellValue(item, "optsoldout"); //품절여부
                    // Only the manage code tolerates a null cell. A null in any other column
                    // throws from ToString, and the outer catch reports a failed save.
                    var sManageCode = dataGrid_Opt.GetCellValue(item, "optmanage_code")?.ToString() ?? "";
                    var sBarcode = dataGrid_Opt.GetCellValue(item, "optbarcode_user").ToString(); //바코드

                    strJson += "{";
                    strJson += "\"code\": \"" + sOpt_code + "\",";
                    strJson += "\"type\": \"" + sOpt_type + "\",";
                    strJson += "\"title1\": \"" + JsonEsc(sOpt_title1) + "\",";
                    strJson += "\"opt1\": \"" + JsonEsc(sOpt_opt1) + "\",";
                    strJson += "\"title2\": \"" + JsonEsc(sOpt_opttitle2) + "\",";
                    strJson += "\"opt2\": \"" + JsonEsc(sOpt_opt2) + "\",";
                    strJson += "\"title3\": \"" + JsonEsc(sOpt_opttitle3) + "\",";
                    strJson += "\"opt3\": \"" + JsonEsc(sOpt_opt3) + "\",";
                    // The format string places the opening quote itself, so each number is written
                    // as a JSON string, for example "price": "1500". It is formatted with the
                    // current culture.
                    strJson += "\"price\": " + string.Format("\"{0}", dOpt_price) + "\",";
                    strJson += "\"stock\": " + string.Format("\"{0}", nOpt_stock) + "\",";
                    strJson += "\"weight\": " + string.Format("\"{0}", dOpt_weight) + "\",";
                    strJson += "\"soldout\": " + string.Format("\"{0}", nOpt_soldout) + "\",";
                    strJson += "\"manage_code\": \"" + JsonEsc(sManageCode) + "\",";
                    strJson += "\"barcode_user\": \"" + JsonEsc(sBarcode) + "\"";
                    strJson += "},";
                    
                }
                // Every option object ends with a comma, and this removes the last one. With no
                // option rows the text ends in "[", nothing is trimmed, and the result is "Opts":
                // [].
                strJson = strJson.TrimEnd(',');
                strJson += "]";

                // Closes the product object, the data array and the root object, in that order.
                strJson += "}";
                strJson += "]";
                strJson += "}";


                #endregion

                // The empty JObject is replaced at once by the call's result.
                var retData = new Newtonsoft.Json.Linq.JObject();
                retData = m_ModPlayAuto.UpdatePlayAutoMallJson(strJson);

                //상품정보 변경 성공일 경우
                if (retData["status"].ToString().ToUpper() == "TRUE")
                {
                    // DataTable column lookups ignore case here, so "mastercode" names the same
                    // column that RefreshData reads as "MasterCode". Each value is stored in the
                    // same form UpdateCheck reads it back.
                    m_dtTable.Rows[0]["mastercode"] = txtMasterCode.Text;

                    //상품명
                    m_dtTable.Rows[0]["prodname"] = txtName.Text;

                    //모델
                    m_dtTable.Rows[0]["model"] = txtModel.Text;

                    //브랜드
                    m_dtTable.Rows[0]["brand"] = txtBrand.Text;

                    //제조사
                    m_dtTable.Rows[0]["maker"] = txtMadeComp.Text;

                    //과세 
                    m_dtTable.Rows[0]["taxtype"] = (cmbTaxType.Text == "과세") ? "Y" : "N";

                    //원산지 
                    m_dtTable.Rows[0]["madein"] = (cmbOrigin.Text == "기타") ? cmbOrigin.Text + "=" + txtOriginName.Text : cmbOrigin.Text + "=" + cmbOrigin2.Text + "=" + cmbOrigin3.Text;

                    //홍보 문구
                    m_dtTable.Rows[0]["prodnamead"] = txtPromo.Text;

                    //검색키워드1
                    m_dtTable.Rows[0]["keyword1"] = txtKeyWord1.Text;

                    //검색키워드2
                    m_dtTable.Rows[0]["keyword2"] = txtKeyWord2.Text;

                    //검색키워드3
                    m_dtTable.Rows[0]["keyword3"] = txtKeyWord3.Text;

                    //검색키워드4
                    m_dtTable.Rows[0]["keyword4"] = txtKeyWord4.Text;

                    //검색키워드5
                    m_dtTable.Rows[0]["keyword5"] = txtKeyWord5.Text;

                    //사은품
                    m_dtTable.Rows[0]["bonus"] = txtGift.Text;

                    //판매가
                    m_dtTable.Rows[0]["price"] = txtPrice.Text.Replace(",", "");

                    //정상가
                    m_dtTable.Rows[0]["streetprice"] = txtStreetPrice.Text.Replace(",", "");

                    //원가
                    m_dtTable.Rows[0]["costprice"] = txtCostPrice.Text.Replace(",", "");

                    //공급가
                    m_dtTable.Rows[0]["supplyprice"] = txtSupplyPrice.Text.Replace(",", "");

                    //수량
                    m_dtTable.Rows[0]["count"] = txtQty.Text.Replace(",", "");

                    //배송방식 
                    m_dtTable.Rows[0]["delivmethod"] = cmbDelivType.Text;

                    //배송비
                    m_dtTable.Rows[0]["delivprice"] = txtDelivPrice.Text.Replace(",", "");

                    // Option values are written back by index, grid row i into table row i, for as
                    // many rows as m_dtTable has.
                    if (m_dtTable.Rows[0]["OptSelectType"].ToString() != "")
                    {
                        //옵션
                        for (int i = 0; i < m_dtTable.Rows.Count; i++)
                        {
                            m_dtTable.Rows[i]["optcode"] = dataGrid_Opt.GetCellValue(i, col_opt_optcode).ToString(); //옵션코드(숫자로만)
                            m_dtTable.Rows[i]["opttype"] = dataGrid_Opt.GetCellValue(i, col_opt_opttype).ToString(); //옵션 타입(상품 옵션 구분: S: 단독형, C: 조합형, F: 추가형)
                            m_dtTable.Rows[i]["optname"] = dataGrid_Opt.GetCellValue(i, col_opt_opname).ToString(); //옵션명
                            m_dtTable.Rows[i]["opttitle1"] = dataGrid_Opt.GetCellValue(i, col_opt_opttitle1).ToString(); //옵션 제목1
                            m_dtTable.Rows[i]["opt1"] = dataGrid_Opt.GetCellValue(i, col_opt_opt1).ToString(); //옵션 값1
                            m_dtTable.Rows[i]["opttitle2"] = dataGrid_Opt.GetCellValue(i, col_opt_opttitle2); //옵션 제목2
                            m_dtTable.Rows[i]["opt2"] = dataGrid_Opt.GetCellValue(i, col_opt_opt2).ToString(); //옵션 값2
                            m_dtTable.Rows[i]["opttitle3"] = dataGrid_Opt.GetCellValue(i, col_opt_opttitle3).ToString(); //옵션 제목3
                            m_dtTable.Rows[i]["opt3"] = dataGrid_Opt.GetCellValue(i, col_opt_opt3).ToString(); //옵션 값3
                            m_dtTable.Rows[i]["optprice"] = dataGrid_Opt.GetCellValue(i, col_opt_optprice).ToString().Replace(",", ""); //옵션 추가가격
                            m_dtTable.Rows[i]["optstock"] = dataGrid_Opt.GetCellValue(i, col_opt_stock).ToString().Replace(",", ""); //옵션 가용수량
                            m_dtTable.Rows[i]["optweight"] = dataGrid_Opt.GetCellValue(i, col_opt_weight).ToString().Replace(",", ""); //옵션무게?
                            m_dtTable.Rows[i]["optsoldout"] = dataGrid_Opt.GetCellValue(i, col_opt_soldout).ToString().Replace(",", ""); //품절여부
                            m_dtTable.Rows[i]["optbarcode_user"] = dataGrid_Opt.GetCellValue(i, col_opt_barcode).ToString(); //바코드
                            m_dtTable.Rows[i]["optmanage_code"] = dataGrid_Opt.GetCellValue(i, col_opt_managecode).ToString(); //관리코드
                        }
                    }


                    // Shows the response's message text in a floating notice; the window stays
                    // open for further edits.
                    MjWpfForms.FloatMsg.Show(retData["message"].ToString(), this, false, 1000);
                }
                else
                {
                    MsgBox.ShowExclamation("상품정보를 저장하지 못했습니다.\n잠시후 다시 시도하여 주십시오.", GMod.GetApplicationProductName());
                }
            }
            catch (Exception)
            {
                MsgBox.ShowExclamation("상품정보를 저장하지 못했습니다.\n잠시후 다시 시도하여 주십시오.", GMod.GetApplicationProductName());
            }
    
        }

        #endregion

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 로드 이벤트
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            progWin.Show(Owner, "플레이오토 상품 불러오는중...",3);
            // InitControls has to run before RefreshData, which selects cmbOrigin by index and
            // needs the first-level origin items to be present.
            InitControls();
            InitSpread();

            progWin.Increase();

            // LoadDataTable has already shown any message for a null result, so this path just
            // closes.
            if (!LoadDataTable(sMasterCode))
            {
                progWin.Close();
                Close();
                return;
            }

            progWin.Increase();

            bool bShown;
            try
            {
                bShown = RefreshData();
            }
            catch (Exception)
            {
                // An empty code box makes UpdateCheck treat the half-filled form as not loaded.
                txtMasterCode.Text = "";
                bShown = false;
            }

            if (!bShown)
            {
                progWin.Close();
                Close();
                return;
            }

            progWin.Increase();

            // All three steps are done; the dialog is closed on success as well.
            progWin.Close();  

        }

        /// <summary>
        /// 닫기 이벤트
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!UpdateCheck() && MsgBox.ShowYesNo("변경된 내용이 저장되지 않았습니다. 정말 닫으시겠습니까?", "닫기 확인") == MessageBoxResult.No)
            {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// The master code is read-only because it identifies the product sent back as MasterCode.
        /// Filling the first-level origin list gives RefreshData items to select by index.
        /// </summary>
        private void InitControls()
        {
            txtMasterCode.IsReadOnly = true;

            FillComboBoxUtil.Fill(cmbOrigin, PlayAutoKeyTable.GetFillComboBoxData_MadeIn1());
        }

        /// <summary>
        /// Both grids take their layout from m_cfgGrid. The option price, stock and weight columns
        /// are numeric, with the decimal count taken from GVar.ConfigDB.OptAmtDecNum.
        /// </summary>
        private void InitSpread()
        {
            dataGrid_Opt.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.SUM, true);
            dataGrid_Opt.SetColumnTypeNumber("optprice", GVar.ConfigDB.OptAmtDecNum, false, false,true,false);
            dataGrid_Opt.SetColumnTypeNumber("optstock", GVar.ConfigDB.OptAmtDecNum, false, false, true,false);
            dataGrid_Opt.SetColumnTypeNumber("optweight", GVar.ConfigDB.OptAmtDecNum, false, false, true,false);

            dataGrid_Slave.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.SUM, true);

        }

        /// <summary>
        /// 테이블 로드
        /// </summary>
        /// <returns></returns>
        bool LoadDataTable(string _sMasterCode)
        {
            try
            {
                //상품 불러오기
                m_dtTable = m_ModPlayAuto.PlayAutoSyncProdSearch(_sMasterCode, "",true, false);

                if (m_dtTable == null)
                {
                    MsgBox.ShowExclamation("플레이오토 서버에서 결과값을 받아오지 못했습니다.\n잠시후 다시 시도하여 주십시오.", J3Main.Properties.Resources.Str01055);
                    return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 화면에 데이터 뿌려줌
        /// </summary>
        /// <returns></returns>
        bool RefreshData()
        {
            DataRow dr = m_dtTable.Rows[0];


            #region 상품정보

            //상품코드
            txtMasterCode.Text = dr["MasterCode"].ToString();

            //상품명
            txtName.Text = dr["ProdName"].ToString();

            //상품약칭
            txtSName.Text = dr["ProdNameShort"].ToString();

            //모델
            txtModel.Text = dr["Model"].ToString();

            //브랜드
            txtBrand.Text = dr["Brand"].ToString();

            //제조사
            txtMadeComp.Text = dr["Maker"].ToString();

            //과세구분
            switch (dr["TaxType"].ToString())
            {
                // Tax values other than "Y" or "N" fall back to index 0, the same index as "Y".
                case "Y":
                    cmbTaxType.SelectedIndex = 0;
                    break;
                case "N":
                    cmbTaxType.SelectedIndex = 1;
                    break;
                default:
                    cmbTaxType.SelectedIndex = 0;
                    break;
            }

            //원산지 정보
            string MadeIn = dr["MadeIn"].ToString();
            string ObroraCode = string.Empty;
            string PosCode = string.Empty;
            string PosItemCode = string.Empty;

            // Same origin layout as in UpdateCheck. An origin with no "=" throws on [1], and
            // Window_Loaded then closes the window.
            if (MadeIn.Split('=').Count() >= 3)
            {
                ObroraCode = MadeIn.Split('=')[0];
                PosCode = MadeIn.Split('=')[1];
                PosItemCode = MadeIn.Split('=')[2];

            }
            else
            {
                ObroraCode = MadeIn.Split('=')[0];
                PosCode = MadeIn.Split('=')[1];
            }

            // Setting cmbOrigin.SelectedIndex raises cmbOrigin_SelectionChanged, which refills
            // cmbOrigin2 before its Text is assigned, so the text can match an item; cmbOrigin2
            // then fills cmbOrigin3 the same way. An unknown category leaves all origin controls
            // as they were.
            switch (ObroraCode)
            {
                case "국내":
                    cmbOrigin.SelectedIndex = 0;
                    cmbOrigin2.Text = PosCode;
                    cmbOrigin3.Text = PosItemCode;
                    break;
                case "해외":
                    cmbOrigin.SelectedIndex = 1;
                    cmbOrigin2.Text = PosCode;
                    cmbOrigin3.Text = PosItemCode;
                    break;
                case "기타":
                    cmbOrigin.SelectedIndex = 2;
                    txtOriginName.Text = PosCode;
                    break;
            }


            //제조일 유효기간
            dtpMadeDate.Text = dr["MadeDate"].ToString();
            // A value with a dash after its first character, as a yyyy-MM-dd text has, selects
            // index 0 and goes into the date picker. Any other value is assigned as the combo's
            // text, which selects the matching item.
            if (dr["ExprDate"].ToString().IndexOf('-') > 0)
            {
                cmbEffDate.SelectedIndex = 0;
                dtpEffDate.Text = dr["ExprDate"].ToString();
            }
            else
            {
                cmbEffDate.Text = dr["ExprDate"].ToString();
            }

            //홍보문구
            txtPromo.Text = dr["ProdNameAd"].ToString();

            //검색키워드
            txtKeyWord1.Text = dr["Keyword1"].ToString();
            txtKeyWord2.Text = dr["Keyword2"].ToString();
            txtKeyWord3.Text = dr["Keyword3"].ToString();
            txtKeyWord4.Text = dr["Keyword4"].ToString();
            txtKeyWord5.Text = dr["Keyword5"].ToString();

            //사은품
            txtGift.Text = dr["Bonus"].ToString();

            //판매가
            txtPrice.Text = SetComma( dr["Price"].ToString());

            //정상가
            txtStreetPrice.Text = SetComma(dr["StreetPrice"].ToString());

            //원가
            txtCostPrice.Text = SetComma(dr["CostPrice"].ToString());

            //공급가
            txtSupplyPrice.Text = SetComma(dr["SupplyPrice"].ToString());

            //수량 
            txtQty.Text = SetComma(dr["Count"].ToString());

            //배송방식
            cmbDelivType.Text = dr["DelivMethod"].ToString();


            //배송비
            txtDelivPrice.Text = SetComma(dr["DelivPrice"].ToString());

            #endregion

            #region 옵션 설정

            // The grid table uses double and int columns so that the grid formats numbers and
            // SendTextPlayAuto's unboxing casts succeed. Every row of m_dtTable becomes one option
            // row.
            if (dr["OptSelectType"].ToString() != "")
            {
                //옵션
                DataTable dt = new DataTable();
                dt.Columns.Add(new System.Data.DataColumn("optcode", typeof(String)));
                dt.Columns.Add(new System.Data.DataColumn("opttype", typeof(String)));
                dt.Columns.Add(new System.Data.DataColumn("optname", typeof(String)));
                dt.Columns.Add(new System.Data.DataColumn("opttitle1", typeof(String)));
                dt.Columns.Add(new System.Data.DataColumn("opt1", typeof(String)));
                dt.Columns.Add(new System.Data.DataColumn("opttitle2", typeof(String)));
                dt.Columns.Add(new System.Data.DataColumn("opt2", typeof(String)));
                dt.Columns.Add(new System.Data.DataColumn("opttitle3", typeof(String)));
                dt.Columns.Add(new System.Data.DataColumn("opt3", typeof(String)));
                dt.Columns.Add(new System.Data.DataColumn("optprice", typeof(double)));
                dt.Columns.Add(new System.Data.DataColumn("optstock", typeof(int)));
                dt.Columns.Add(new System.Data.DataColumn("optweight", typeof(double)));
                dt.Columns.Add(new System.Data.DataColumn("optsoldout", typeof(int)));
                dt.Columns.Add(new System.Data.DataColumn("optbarcode_user", typeof(String)));
                dt.Columns.Add(new System.Data.DataColumn("optmanage_code", typeof(String)));

                foreach (DataRow row in m_dtTable.Rows)
                {
                    DataRow tableRow = dt.NewRow();
                    tableRow["optcode"] = row["optcode"].ToString();
                    tableRow["opttype"] = row["opttype"].ToString();
                    tableRow["optname"] = row["optname"].ToString();
                    tableRow["opttitle1"] = row["opttitle1"].ToString();
                    tableRow["opt1"] =row["opt1"].ToString();
                    tableRow["opttitle2"] = row["opttitle2"].ToString();
                    tableRow["opt2"] = row["opt2"].ToString();
                    tableRow["opttitle3"] = row["opttitle3"].ToString();
                    tableRow["opt3"] = row["opt3"].ToString();
                    tableRow["optprice"] = GMod.ConvertToDouble(row["optprice"]);
                    tableRow["optstock"] = GMod.ConvertToInt(row["optstock"]);
                    tableRow["optweight"] = GMod.ConvertToDouble(row["optweight"]);
                    tableRow["optsoldout"] = GMod.ConvertToInt(row["optsoldout"].ToString());
                    tableRow["optbarcode_user"] = row["optbarcode_user"].ToString();
                    tableRow["optmanage_code"] = row["optmanage_code"].ToString();
                    dt.Rows.Add(tableRow);
                }

                dataGrid_Opt.ItemsSource = dt;
            }
            #endregion

            return true;
        }


        private void dataGrid_Opt_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
        }

        /// <summary>
        /// The expiry picker is shown only for index 0, the same index SendTextPlayAuto treats as a
        /// real date.
        /// </summary>
        private void cmbEffDate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(cmbEffDate.SelectedIndex == 0)
            {
                dtpEffDate.Visibility = Visibility.Visible;
            }
            else
            {
                dtpEffDate.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Adds thousands separators to the integer part and appends everything after the first dot
        /// unchanged. Example: "1234567.50" splits into "1234567" and "50", which gives
        /// "1,234,567.50"; "1234" gives "1,234", and "-1234" gives "-1,234". An empty string makes
        /// Double.Parse throw. The current culture's group separator is used, and the comma removal
        /// on save undoes it when that separator is ",".
        /// </summary>
        string SetComma(string argNum)
        {
            string strRtnStr = string.Empty;

            if (argNum.Contains("."))
            {
                string[] arrnum = argNum.Split('.');
                var iNum = string.Format("{0:#,0}", Double.Parse(arrnum[0]));
                var strisnum = iNum; 
                strRtnStr = string.Format("{0}.{1}", strisnum,arrnum[1]);
            }
            else
            {
                var iNum = string.Format("{0:#,0}", Double.Parse(argNum));
                var strisnum = iNum;  
                strRtnStr = string.Format("{0}", strisnum);
            }
            return strRtnStr;
        }
    }
}
