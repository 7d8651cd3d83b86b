/*
 * Turns what the cashier types into the POS input box into a quantity change, a percent edit or
 * new sale lines. Input_Enter sorts the trimmed text and passes anything it cannot treat as a
 * quantity or percent to InputProd. InputProd checks the customer and add-on conditions, then
 * opens one of five product-find windows chosen by PC settings and puts the chosen rows in
 * m_prodFindedTable. For each row it either adds quantity to a matching line or appends a grid
 * row, which InputProduct prices, taxes, discounts, writes into m_dtTableDet and saves. State is
 * shared through fields such as m_dScalePrice, m_sProdUuid, bInsertTable and m_dtTableDet.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using MjLib;
using MjLib.DB;
using MjWpfForms;

using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.LookUp;

using J3Main.BaseClasses;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// PosWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PosWindow : Window
    {
        /// <summary>
        /// Sorts the input text into a case. Examples, with the digit setting left at its default
        /// of 2: "5" sets quantity 5. "-3" sets quantity -3. "10%" becomes "10" and starts a
        /// discount or price edit. "12345" or any non-numeric text goes to InputProd as a product
        /// search.
        /// </summary>
        private void Input_Enter()
        {
            string stxt = string.Empty;

            // The trimmed text is written back to the box, because InputProd and the percent
            // editors read txtInput.Text and not the local copy.
            txtInput.Text = txtInput.Text.TrimEnd();

            stxt = txtInput.Text;

            // Empty input still goes to InputProd, which may open a find window with no search
            // text or stop at its add-on check.
            if (stxt == "")
            {
                InputProd();
            }
            //바코드 스캐너에서 마지막에 '-'가 입력되는 버그가 있는 관계로
            //'-'로 시작하는 바코드를 PLU코드로 판단하는 경우를 제외하고
            //수량 입력 모드가 되도록 '-'를 제거한 후 숫자 체크.
            else if (stxt.Substring(0, 1) == "-")
            {
                // Replace removes every '-', not only the first one, so "-1-2" is checked as "12".
                // txtInput.Text keeps the dashes, so InputProd still searches with the original
                // text.
                stxt = stxt.Replace("-", "");
                if (GMod.IsValidateNumber(stxt))
                {
                    // A dash followed by fewer than 4 digits becomes a negative quantity. For
                    // example "-3" gives SetQty(-3.0). Four or more digits are treated as a code
                    // to search.
                    if (stxt.Length < 4)
                    {
                        SetQty(Convert.ToDouble(stxt) * (-1));
                    }
                    else
                    {
                        InputProd();
                    }
                }
                else
                {
                    InputProd();
                }
            }
            else if (GMod.IsValidateNumber(stxt))
            {
                ////단위설정이 Box/EA일 경우 수량에 소수점붙을시 체크
                if (GVar.ConfigDB.OptQtyDecNum == 0 && Convert.ToDouble(stxt) % 1 != 0)
                {
                    // When the quantity setting allows no decimals, a fractional number such as
                    // "1.5" is ignored. The input only gets focus and the text stays in the box.
                    txtInput.Focus();
                }
                else if (stxt.Length < int.Parse(GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_상품검색자릿수설정", "2")) + 2)
                {
                    // The length limit is the digit setting plus 2, so with the default "2" any
                    // number of 1 to 3 digits is a quantity and "1234" is a search. int.Parse
                    // throws if the stored setting is not an integer.
                    SetQty(Convert.ToDouble(stxt));
                }
                else
                {
                    InputProd();
                }
            }
            else if (stxt.Substring(stxt.Length - 1, 1) == "%")
            {
                // The text is known to be non-empty here, so reading the last character is safe.
                // All '%' signs are removed before the editor reads the box, so "10%" leaves "10".
                txtInput.Text = stxt.Replace("%", "");

                // m_DcFieldUse decides whether the percent applies to the discount field or to the
                // unit price.
                if (m_DcFieldUse)
                    Proc_DcEdit(1);
                else
                    Proc_PriceEdit(1);
            }
            else
            {
                InputProd();
            }
        }

        //품목을 입력할 경우
        private void InputProd(bool _IsGetByBarCode = true, bool _IsFindOneProd = false)
        {
            // The quick-search windows are the default. The older windows are used only when the
            // PC option reads "True", and bool.Parse throws on a value that is not a boolean.
            bool _IsQuickSearch = false;
            bool _IsOpenTemporaryProductRow = false;

            //신형
            if (!bool.Parse(GVar.ConfigPC.GetValue("(구)상품검색창사용", "False")))
            {
                // A new GUID is made on every call while quick search is on, and it is passed to
                // the quick windows inside sCallType.
                _IsQuickSearch = true;

                //신형상품검색창 임시바코드 
                m_sProdUuid = Guid.NewGuid().ToString();
            }
            else
            {
                _IsQuickSearch = false;
            }

            // iRowIndex and dAddQty are reset for every found row inside the loop below.
            int iRowIndex = -1;   //동일상품 처리시 해당 상품 index
            double dAddQty;                                         //추가된 수량
            bool isMultiSelect = false;
            // bIsRefresh marks a scale barcode. It switches the search text to the 6-character
            // code and makes InputProduct take the price from the barcode.
            bool bIsRefresh = false;                                //저울바코드 refresh bit
            string sSBarCode = string.Empty;                        //저울바코드
            string sStxtInput = string.Empty;                       //저울바코드원본
            string sBarCodeAmtTemp = "";
            // POS상품검색설정에서 동일상품한건처리가 'Y'이면
            // 수량 + 1을 하고
            // 아니면 똑같은 상품 추가
            m_dScalePrice = 0;

            // A scale barcode must be exactly 13 characters and start with the configured
            // two-character balance code. For example, with the text "2100010012503", the search
            // code is "210001" and characters 7–12, "001250", give m_dScalePrice 1250. The
            // thirteenth character is not read here.
            if ((Properties.Settings.Default.BScaleBarcode == true)
                && (txtInput.Text.Length == 13)
                && (txtInput.Text.Substring(0, 2) == Properties.Settings.Default.SBalanceCode)
                )
            {
                sSBarCode = txtInput.Text.Substring(0, 6);          //상품코드
                sStxtInput = txtInput.Text;                         //바코드 원본
                bIsRefresh = true;
                try
                {
                    sBarCodeAmtTemp = txtInput.Text.Substring(6, 6);
                    if (!string.IsNullOrEmpty(sBarCodeAmtTemp))
                    {
                        m_dScalePrice = GMod.ConvertToDouble(sBarCodeAmtTemp);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception while converting the amount leaves m_dScalePrice at 0. Taking
                    // a substring of a 13-character string cannot fail here.
                    m_dScalePrice = 0;
                }
            }

            // Without a customer code no search happens. The typed text stays in the box so the
            // cashier can pick a customer and press Enter again.
            if (fbCustomer.Code == "")
            {
                MessageBox.Show(Properties.Resources.Str06937, Properties.Resources.Str01055);
                fbCustomer.Focus();
                return;
            }

            // When both the smart add-on and the POS limit right are on, an empty search is
            // refused instead of opening a window that lists everything.
            if (GVar.ConfigDB.AddonToolSmart && GVar.Auth.PosLimitFuntion)
            {
                if (txtInput.Text == string.Empty)
                {
                    MjLib.MsgBox.ShowInformation(this, J3Main.Properties.Resources.Str03672, GMod.GetApplicationProductName());
                    txtInput.Focus();
                    return;
                }
            }

            if (GVar.ConfigDB.AddonMelsavia)
            {
                // This lock check runs only when a sale master is loaded (MasterIndex is not -1).
                // A new, unsaved sale is never blocked here.
                if (MasterIndex != -1)
                {
                    if (m_dbMst.IsValidChanged_SignupIng(MasterIndex) == false)
                    {
                        MjLib.MsgBox.ShowInformation(this, "매출처리가 진행중이여서 수정 및 삭제가 불가능합니다.", GMod.GetApplicationProductName());
                        txtInput.Focus();
                        return;
                    }
                }
            }

            //코파스형 상품검색창호출--------------------------
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                //표준형 상품찾기창 호출
                ProductDalvazoFindWindow.Params param = new ProductDalvazoFindWindow.Params(txtInput.Text);
                // The first PC option sends every search to ProductDalvazoFindWindow, even when
                // quick search is on. Unlike the other four branches, it sets no ParentName or
                // UseParentConfig.
                param.Ocode = GVar.LoginUser.OfficeCode;

                param.IsAllowMultiSelect = true;
                param.IsAllowProdAddNew = m_bIsAllowProdAddNew;

                param.IsPosYn = true;

                if (GVar.ConfigDB.AddonProductSet)
                {
                    // IsProdSetMulti is true when the POS setting for entering set names is
                    // missing or "False". This same test appears in every branch.
                    param.IsProdSetMulti = GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_세트명으로기입", false.ToString()) == false.ToString();
                }

                //모두동일할때는 잠시 사용하지않음
                if (GVar.ConfigDB.AddonAllalor)
                {
                    param.IsAllalorProdSerch = true;
                }

                //local value setting...........
                param.Ccode = fbCustomer.GetCodeToInt(0);
                param.BizMode = BizMode.SALE;
                param.DealDate = dtpTradeDate.DateTime;

                if (bIsRefresh)
                {
                    // For a scale barcode, only the 6-character product code is searched. The full
                    // barcode is kept in sStxtInput for the price.
                    param.FindText = sSBarCode;
                }
                else
                {
                    param.FindText = txtInput.Text;
                }
                param.IsGetByBarCode = _IsGetByBarCode;
                param.IsPosInput = true;
                param.Scode = GMod.ConvertToInt(cmbStoreHouses.SelectedValue.ToString());

                param.IsFindOneProd = _IsFindOneProd;
                // The box is cleared only after Params has copied the text. The window's chosen
                // rows replace m_prodFindedTable, and it may be null.
                txtInput.Text = "";

                IFindBox _dbFind = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(_dbFind, param, Window.GetWindow(this));
            }
            //표준형전체화면상품검색창호출(구)------------------------------------
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                //양품 정석 상품창
                if (_IsQuickSearch == false)
                {
                    //표준형 상품찾기창 호출
                    ProductFindWindow.Params param = new ProductFindWindow.Params(txtInput.Text);
                    // This is the older full-screen window, used when quick search is off and the
                    // short-form option is not set.
                    param.Ocode = GVar.LoginUser.OfficeCode;

                    param.IsAllowMultiSelect = true;
                    param.IsAllowProdAddNew = m_bIsAllowProdAddNew;

                    param.IsPosYn = true;

                    if (GVar.ConfigDB.AddonProductSet)
                    {
                        param.IsProdSetMulti = GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_세트명으로기입", false.ToString()) == false.ToString();
                    }

                    //모두동일할때는 잠시 사용하지않음
                    if (GVar.ConfigDB.AddonAllalor)
                    {
                        param.IsAllalorProdSerch = true;
                    }

                    //local value setting...........
                    param.Ccode = fbCustomer.GetCodeToInt(0);
                    param.BizMode = BizMode.SALE;
                    param.DealDate = dtpTradeDate.DateTime;

                    if (bIsRefresh)
                    {
                        param.FindText = sSBarCode;
                    }
                    else
                    {
                        param.FindText = txtInput.Text;
                    }
                    param.IsGetByBarCode = _IsGetByBarCode;
                    param.IsPosInput = true;
                    param.Scode = GMod.ConvertToInt(cmbStoreHouses.SelectedValue.ToString());

                    param.IsFindOneProd = _IsFindOneProd;

                    param.ParentName = m_cfgForm.GetID();
                    param.UseParentConfig = true;

                    txtInput.Text = "";

                    IFindBox _dbFind = new ProductTable.DataFind();
                    m_prodFindedTable = TableBase.ShowMuitiFindWindow(_dbFind, param, Window.GetWindow(this));
                }
                //표준형 매장형상품검색창 호출----------------------------------
                else
                {
                    // Quick variant of the standard window. It opens over the application's main
                    // window instead of this window and reports through an out flag whether a
                    // temporary product row was opened.
                    ProductFindWindow_Quick.Params param = new ProductFindWindow_Quick.Params(txtInput.Text);
                    param.Ocode = GVar.LoginUser.OfficeCode;

                    param.IsAllowMultiSelect = true;
                    param.IsAllowProdAddNew = m_bIsAllowProdAddNew;

                    param.IsPosYn = true;

                    if (GVar.ConfigDB.AddonProductSet)
                    {
                        param.IsProdSetMulti = GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_세트명으로기입", false.ToString()) == false.ToString();
                    }

                    //모두동일할때는 잠시 사용하지않음
                    if (GVar.ConfigDB.AddonAllalor)
                    {
                        param.IsAllalorProdSerch = true;
                    }

                    //local value setting...........
                    param.Ccode = fbCustomer.GetCodeToInt(0);
                    param.BizMode = BizMode.SALE;
                    param.DealDate = dtpTradeDate.DateTime;

                    // sCallType puts the raw input text and this call's m_sProdUuid into one
                    // '|'-separated string for the quick window.
                    param.sCallType = "7|0|" + txtInput.Text.ToString() + "|" + m_sProdUuid;
                    if (bIsRefresh)
                    {
                        param.FindText = sSBarCode;
                    }
                    else
                    {
                        param.FindText = txtInput.Text;
                    }
                    param.IsGetByBarCode = _IsGetByBarCode;
                    param.IsPosInput = true;
                    param.Scode = GMod.ConvertToInt(cmbStoreHouses.SelectedValue.ToString());

                    param.IsFindOneProd = _IsFindOneProd;

                    param.ParentName = m_cfgForm.GetID();
                    param.UseParentConfig = true;

                    txtInput.Text = "";

                    IFindBox _dbFind = new ProductTable.DataFind();
                    m_prodFindedTable = TableBase.ShowMuitiFindWindow_Quick(_dbFind, param, Window.GetWindow((MainWindow)Application.Current.MainWindow), out _IsOpenTemporaryProductRow, true);
                }
            }
            //상품검색창약식호출
            else
            {
                //양품 정석 상품창
                if (_IsQuickSearch == false)
                {
                    //매출입력 약식상품 찾기창 호출
                    ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params(txtInput.Text);
                    // Short-form find window, used when the short-form PC option is "True" and
                    // quick search is off.
                    param.Ocode = GVar.LoginUser.OfficeCode;

                    param.IsAllowMultiSelect = true;
                    param.IsAllowProdAddNew = m_bIsAllowProdAddNew;

                    param.IsPosYn = true;

                    if (GVar.ConfigDB.AddonProductSet)
                    {
                        param.IsProdSetMulti = GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_세트명으로기입", false.ToString()) == false.ToString();
                    }

                    //모두동일할때는 잠시 사용하지않음
                    if (GVar.ConfigDB.AddonAllalor)
                    {
                        param.IsAllalorProdSerch = true;
                    }

                    //local value setting...........
                    param.Ccode = fbCustomer.GetCodeToInt(0);
                    param.BizMode = BizMode.SALE;
                    param.DealDate = dtpTradeDate.DateTime;

                    if (bIsRefresh)
                    {
                        param.FindText = sSBarCode;
                    }
                    else
                    {
                        param.FindText = txtInput.Text;
                    }
                    param.IsGetByBarCode = _IsGetByBarCode;
                    param.IsPosInput = true;
                    param.Scode = GMod.ConvertToInt(cmbStoreHouses.SelectedValue.ToString());

                    param.IsFindOneProd = _IsFindOneProd;

                    param.ParentName = m_cfgForm.GetID();
                    param.UseParentConfig = true;

                    txtInput.Text = "";

                    IFindBox _dbFind = new ProductTable.DataFind();
                    m_prodFindedTable = TableBase.ShowMuitiFindWindow(_dbFind, param, Window.GetWindow(this));
                }
                //매장형 매출입력 약식상품 찾기창 호출----------------------------------
                else
                {
                    // Short-form quick window. It takes the same sCallType string and the same
                    // main-window owner as the standard quick branch.
                    ProductInformalFindWindow_Quick.Params param = new ProductInformalFindWindow_Quick.Params(txtInput.Text);
                    param.Ocode = GVar.LoginUser.OfficeCode;

                    param.IsAllowMultiSelect = true;
                    param.IsAllowProdAddNew = m_bIsAllowProdAddNew;

                    param.IsPosYn = true;

                    if (GVar.ConfigDB.AddonProductSet)
                    {
                        param.IsProdSetMulti = GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_세트명으로기입", false.ToString()) == false.ToString();
                    }

                    //모두동일할때는 잠시 사용하지않음
                    if (GVar.ConfigDB.AddonAllalor)
                    {
                        param.IsAllalorProdSerch = true;
                    }

                    //local value setting...........
                    param.Ccode = fbCustomer.GetCodeToInt(0);
                    param.BizMode = BizMode.SALE;
                    param.DealDate = dtpTradeDate.DateTime;

                    param.sCallType = "7|0|" + txtInput.Text.ToString() + "|" + m_sProdUuid;
                    if (bIsRefresh)
                    {
                        param.FindText = sSBarCode;
                    }
                    else
                    {
                        param.FindText = txtInput.Text;
                    }
                    param.IsGetByBarCode = _IsGetByBarCode;
                    param.IsPosInput = true;
                    param.Scode = GMod.ConvertToInt(cmbStoreHouses.SelectedValue.ToString());

                    param.IsFindOneProd = _IsFindOneProd;

                    param.ParentName = m_cfgForm.GetID();
                    param.UseParentConfig = true;

                    txtInput.Text = "";

                    IFindBox _dbFind = new ProductTable.DataFind();
                    m_prodFindedTable = TableBase.ShowMuitiFindWindow_Quick(_dbFind, param, Window.GetWindow((MainWindow)Application.Current.MainWindow), out _IsOpenTemporaryProductRow, true);
                }
            }

            // Despite its name, ocode holds the selected customer's code, read once before the
            // loop. It is used only for the first-sale check below.
            int ocode = fbCustomer.GetCodeToInt(0);         //초기의 거래처 설정

            // R21.01.12
            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count != 1 && m_dtTableDet.Rows.Count == 0)
            {
                // Batch insert is wanted only when the grid started empty and the search returned
                // a row count other than one. Together with the check after the loop, only a
                // multi-row result into an empty grid is batch-inserted.
                bInsertTable = true;
            }
            else
            {
                bInsertTable = false;
            }

            //매출처리 화면에서 노출되는 상품바코드 리스트에 적용하여 1건 선택시가 아닌,
            //2건 이상 선택시 저장하는걸로 변경한다.
            if (GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_바로저장사용", false.ToString()) == true.ToString())
            {
                // With immediate save on, InputProduct saves each row itself, so the batch insert
                // is turned off.
                bInsertTable = false;
            }

            // A null or empty result skips straight to clearing and refocusing the input.
            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0)
            {
                if (m_prodFindedTable.Rows.Count > 1)
                {
                    isMultiSelect = true;
                }
                else
                {
                    isMultiSelect = false;
                }

                ProgressDialog progress = new ProgressDialog();
                if (isMultiSelect)
                {
                    // The progress dialog is shown only for multiple rows, and Increase and Close
                    // are called under the same condition.
                    progress.Show(this.Owner, Properties.Resources.Str06938, (double)m_prodFindedTable.Rows.Count);
                }

                for (int i = 0; i < m_prodFindedTable.Rows.Count; i++)
                {
                    iRowIndex = -1;
                    dAddQty = 1;

                    //동일상품처리 & 기존데이터가 있는 경우
                    if ((GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_동일상품한건처리", false.ToString()) == true.ToString()) && (m_dtTableDet.Rows.Count > 0))
                    {
                        // Lines are merged only when the same-product setting is "True" and the
                        // grid already has lines. ProdFindRow returns -1 when no line matches, and
                        // then a new row is added.
                        iRowIndex = ProdFindRow(m_prodFindedTable.Rows[i], bIsRefresh);
                    }

                    //최초거래상품 알림 SUPERUSER
                    if (GVar.ConfigPC.GetValue("매출시첫거래상품알림", "False") == "True")
                    {
                        //매출에 포함된 상품이 아닌 경우, 최초 거래 상품 정보 일경우 
                        if (m_dtTableDet.Select(" pcode = " + m_prodFindedTable.Rows[i]["pcode"].ToString()).Length == 0
                            && m_dbDet.IsFirstSalesProduct(ocode, GMod.ConvertToInt(m_prodFindedTable.Rows[i]["pcode"].ToString())))
                        {

                            MjLib.MsgBox.ShowInformation(string.Format(Properties.Resources.Str06776, m_prodFindedTable.Rows[i]["name"])
                                                            + string.Format(Properties.Resources.Str06777, Properties.Resources.Str00352, Properties.Resources.Str06775)
                                                            , "");

                            txtRemarks.Focus();
                            txtInput.Focus();
                        }
                    }

                    if (iRowIndex != -1)
                    {
                        // A matching line is focused first, because AddQty works on the focused
                        // row. It adds the found row's "qty" to that line.
                        SetFocusRow(iRowIndex);
                        dAddQty = Convert.ToDouble(m_prodFindedTable.Rows[i]["qty"]);
                        AddQty(dAddQty);
                    }
                    else
                    {
                        // A new row is added and the grid moves to the last row. InputProduct then
                        // fills the focused row handle, which is used as an index into
                        // m_dtTableDet.
                        AddNewRow();

                        //신규행 추가 시 마지막 행을 선택(최근에 등록된 행 선택)-----------------20130808
                        //그리드 행추가는 비동기 방식으로 추가되므로 동기화 오작동이 발생할 수 있음.
                        //-> 상품을 1건 검색해도 무조건 아래 함수 호출
                        dataview.MoveLastRow();     //전행을 제대로 못따라가는 버그 수정
                        if (m_WinView != null)      //고객화면에서도 자동이동
                        {
                            // The customer-facing view, when it is open, follows the same last
                            // row.
                            m_WinView.dataview.MoveLastRow();
                        }

                        this.dataGrid.SelectedItem = dataGrid.GetRowByListIndex(m_dtTableDet.Rows.Count - 1);

                        bool _bLastProduct = false;
                        // Only the final found row counts as last. So AddSumGridSale here, and the
                        // stock refresh inside InputProduct, run once per search instead of once
                        // per row.
                        if (i == m_prodFindedTable.Rows.Count - 1)
                        {
                            _bLastProduct = true;
                        }

                        //상품입력 및 계산 처리
                        InputProduct(dataGrid.View.FocusedRowHandle, m_prodFindedTable.Rows[i], true, bIsRefresh, sStxtInput, _bLastProduct, i);

                        //약식상품창으로 등록 시 데이터 합산콜
                        if (_bLastProduct)
                            AddSumGridSale();

                    }

                    if (isMultiSelect)
                    {
                        progress.Increase();
                    }
                }

                //여러건처리 시 일괄처리 필요
                if ((MasterIndex != -1) && (bInsertTable) && (m_prodFindedTable.Rows.Count > 1))
                {
                    // The batch insert needs a loaded master, bInsertTable still true after the
                    // immediate-save override, and more than one found row.
                    InsertTable(m_dtTableDet);
                }

                if (isMultiSelect)
                {
                    progress.Close();
                }
                progress = null;
            }

            // The box is cleared again even after an early search with no result. Focus returns
            // here only with the older windows, since the quick windows open over the main window.
            txtInput.Text = "";
            if (_IsQuickSearch == false)
            {
                txtInput.Focus();
            }

            // When the remarks mode combo is at index 1, the remarks text is cleared after each
            // input.
            SetIMEMode();

            // 비고항목이 '묶음'상태이면 비고항목을 비운다
            if (cmbRemarks.SelectedIndex == 1)
                txtRemarks.Text = string.Empty;

            //포스매출시 고객사진을 띄웁니다.
            UpdatePosPrintImageState();
        }

        /// <summary>
        /// 실제 상품을 입력하고 비고에 표시
        /// </summary>
        /// <param name="_listindex">상품 입력할곳</param>
        /// <param name="_prodFindedRow">상품마스터 Row</param>
        /// <param name="_isActiveEditor">수량에 포커스를 줄지</param>
        /// <param name="_bBalanceUse">POS 저울 사용여부</param>
        /// <param name="_sTxtInput">바코드 원본</param>
        /// <param name="_bLastProduct">마지막 상품 여부</param>
        /// <returns></returns>
        private bool InputProduct(int _listindex, System.Data.DataRow _prodFindedRow, bool _isActiveEditor, bool _bBalanceUse = false, string _sTxtInput = "", bool _bLastProduct = true, int _iProdNo = 0)
        {
            // _listindex is used directly as an index into m_dtTableDet, so the grid handle passed
            // in must match the table row order.
            System.Data.DataRow row = m_dtTableDet.Rows[_listindex];

            // ocode comes from the master row and ccode from the customer box. price_no is the
            // customer's price number and picks the price column in GetCustPrice and the
            // multi-price type.
            int ocode = (int)m_dtRowMst["ocode"];
            int ccode = fbCustomer.GetCodeToInt(0);
            int price_no = (int)m_dtRowCust["price_no"];
            int pcode = (int)_prodFindedRow["code"];
            double qty = Convert.ToDouble(_prodFindedRow["qty"]);
            // A found row with quantity 0 is entered as 1.
            if (qty == 0) qty = 1;
            int packqty = (int)_prodFindedRow["packqty"];
            double boxqty;
            double pceqty;
            // The quantity is split into boxes and pieces using packqty. Both parts are stored on
            // the row below.
            GMod.CalculateQtyToBox(qty, packqty, out boxqty, out pceqty);

            if (m_isRefreshEmptyChecker == false)
            {
                // The empty checker runs only on the first product entered in this window, because
                // the flag is set to true and is never reset here.
                FnPrice.EmptyChecker.Check();
                m_isRefreshEmptyChecker = true;
            }

            // 거래처 단가와 할인 계산---------------------------------

            // 거래처 단가
            double price = FnPrice.GetCustPrice(GVar.Db, pcode, ccode, BizMode.SALE, ocode, dtpTradeDate.DateTime, price_no,
                                                (double)_prodFindedRow["buyprice"],
                                                (double)_prodFindedRow["saleprice"],
                                                (double)_prodFindedRow["baseprice"],
                                                false);
          

            // 판매가 종류 계산
            bool isSpecial = (FnPrice.LastPriceKind == FnPrice.PriceKind.SPECIAL);
            // LastPriceKind is read right after GetCustPrice, so no other pricing call may come
            // between them. Special gives type 2, multi 3, event 4, and anything else 1. A
            // discount item later changes the type to 5.
            bool isMultiPrice = FnPrice.LastPriceKind == FnPrice.PriceKind.MULTI;
            bool isEvent = (FnPrice.LastPriceKind == FnPrice.PriceKind.EVENT);
            if (isSpecial)
            {
                ProductTable.inputPriceType(row, 2);
            }
            else if (isMultiPrice)
            {
                // When the config multi-price selection is 1, the multi-price number from the
                // config is used. Otherwise the customer's price_no is used.
                if (GVar.ConfigDB.g_iMPriceSelection == 1)
                    ProductTable.inputPriceType(row, 3, "", GVar.ConfigDB.g_iMultiPriceNo, BizMode.SALE);
                else
                    ProductTable.inputPriceType(row, 3, "", price_no, BizMode.SALE);
            }
            else if (isEvent)
            {
                ProductTable.inputPriceType(row, 4);
            }
            else
            {
                ProductTable.inputPriceType(row, 1);
            }

            // 과세종류
            TaxType tax_yn = (TaxType)(Convert.ToSByte(_prodFindedRow["tax_yn"]));
            // 임의상품이면
            if ((pcode == 1) && (row.RowState == System.Data.DataRowState.Added))
                tax_yn = (TaxType)GMod.ConvertToInt(GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_임의상품_과세구분_기본값", "1"));
            // The VAT calculation type is the combo box index cast to the enum, so the combo item
            // order must match the enum order.
            TaxCalculateType calcType = (TaxCalculateType)(cmbVattype.SelectedIndex);

            //POS저울바코드 사용처리
            if (_bBalanceUse)
            {
                //가격 추출 수정 08.02.26
                try
                {
                    // For a scale barcode, the unit price is replaced by characters 7–12 of the
                    // raw barcode. If reading it fails, for example on an empty _sTxtInput, the
                    // customer price stays and no error is shown.
                    price = GMod.ConvertToDouble(_sTxtInput.Substring(6, 6));
                }
                catch
                {
                }
            }

            double supplyAmt, vatAmt, totalAmt;
            // The line amount is qty × price rounded to the amount decimal setting, with halves
            // rounded away from zero. For example, 3 × 0.5 with 0 decimals gives 1.5, which
            // becomes 2. The total is then split into supply amount and VAT.
            FnPrice.GetAmtVatTot(Math.Round((qty * price), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), tax_yn, calcType, out supplyAmt, out vatAmt, out totalAmt);

            // 행사상품할인금액   //이벤트 할인금액을 먼저 잡고 그 담 에 할인금액 처리 ( 할인계산 시 이벤트 할인금액을 가지고 계산해야하기 때문)
            double dc = 0;
            string HanEventName = string.Empty;
            // With the HanForYu add-on, only the event discount applies. A non-zero dc recomputes
            // the amounts with the discount, and the event name is kept for the row.
            if (GVar.ConfigDB.AddonHanForYu)
            {
                dc = FnPrice.HanGetEventDc(GVar.Db, pcode, ocode, qty, dtpTradeDate.DateTime, price, out HanEventName);
                if (dc != 0)
                {
                    // 이벤트 할인금액 추가
                    FnPrice.GetAmtVatTot(Math.Round((qty * price), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), tax_yn, calcType, out supplyAmt, out vatAmt, out totalAmt, _dc: dc);
                }
            }
            else
            {
                // 할인품목계산
                bool isDC;
                // Without that add-on, GetAllDiscount either returns a discount-item unit price
                // (isDC true) or a discount amount. It receives the pre-discount total and is told
                // whether the discount field is off.
                double dcPrice = FnPrice.GetAllDiscount(GVar.Db, BizMode.SALE, dtpTradeDate.DateTime, ccode, pcode, Convert.ToDouble(m_dtRowCust["dcrate"].ToString()), qty, price, isSpecial, totalAmt, (m_DcFieldUse == false), out isDC);

                if (isDC)
                {
                    // 할인품목
                    price = dcPrice;
                    // A discount item replaces the unit price itself, so the amounts are
                    // recomputed with no dc, and the row is marked as price type 5.
                    FnPrice.GetAmtVatTot(Math.Round((qty * price), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), tax_yn, calcType, out supplyAmt, out vatAmt, out totalAmt);
                    ProductTable.inputPriceType(row, 5);
                }
                else
                {
                    // Otherwise the result is a per-line discount amount, applied through _dc only
                    // when it is not zero.
                    dc = dcPrice;
                    if (dc != 0)
                    {
                        // 이벤트 할인금액 추가
                        FnPrice.GetAmtVatTot(Math.Round((qty * price), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), tax_yn, calcType, out supplyAmt, out vatAmt, out totalAmt, _dc: dc);
                    }
                }
            }
            // ---------------------------------------------------------


            row["pce_bcode1"] = _prodFindedRow["pce_bcode1"];
            // The calculated values and the product master fields are copied into the detail row.
            // Columns read from _prodFindedRow must exist in the find window's result.
            row["pcode"] = pcode; // 상품코드
            row["pcode1"] = _prodFindedRow["code1"];
            row["code2"] = _prodFindedRow["code2"];
            row["pname"] = _prodFindedRow["name"]; // 상품명
            row["pnorm"] = _prodFindedRow["norm"]; // 규격명
            row["set_yn"] = _prodFindedRow["set_yn"]; // 세트구분
            // 임의프로그램이 과세선택 가능하면서 면세처리 한 경우 과세 구분을 면세처리한 것으로 넣자
            if ((calcType == TaxCalculateType.ZERO_TAX) && (tax_yn == TaxType.NORMAL_TAX))
                row["tax_type"] = TaxType.ZERO_TAX; // 과세종류
            else
                row["tax_type"] = tax_yn;
            row["packqty"] = packqty; // 소포장수
            row["box_qty"] = boxqty; // 박스수량
            row["pce_qty"] = pceqty; // 낱개
            row["qty"] = qty; // 수량
            row["price"] = price; // 단가
            row["sup_amt"] = supplyAmt; // 공급가
            row["vat"] = vatAmt; // 부가세
            row["dc"] = dc; // 개별 할인
            row["tot_amt"] = totalAmt; // 합계

            //커스터마이징 필드
            row["user_define1"] = _prodFindedRow["user_define1"];
            row["user_define2"] = _prodFindedRow["user_define2"];
            row["user_define3"] = _prodFindedRow["user_define3"];
            row["user_define4"] = _prodFindedRow["user_define4"];
            row["user_define5"] = _prodFindedRow["user_define5"];
            row["user_define6"] = _prodFindedRow["user_define6"];
            row["user_define7"] = _prodFindedRow["user_define7"];
            row["user_define8"] = _prodFindedRow["user_define8"];
            row["user_define9"] = _prodFindedRow["user_define9"];
            row["user_define10"] = _prodFindedRow["user_define10"];          
            
            row["prod_remarks"] = _prodFindedRow["remarks"];    //상품비고

            row["color_name"] = _prodFindedRow["color_name"]; //색상명

            row["punit"] = _prodFindedRow["unit"];            //단위명

            //원가반영옵션 사용할때
            if (m_dtRowMst != null && row.Table.Columns.Contains("cost_self"))
            {
                // Cost is filled only when the detail table has a cost_self column. It comes from
                // the product's buy price for the master's ocode.
                row["cost_self"] = m_dbDet.selectBuyprice(int.Parse(row["pcode"].ToString()), int.Parse(m_dtRowMst["ocode"].ToString()));
            }

            //행사 표시행추가
            if (GVar.ConfigDB.AddonHanForYu)
            {
                row["han_eventdc_name"] = HanEventName; //행사할인
            }

            //제조사 표시
            row["maker_name"] = _prodFindedRow["maker_code_name"];

            //바로저장
            if (GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_바로저장사용", false.ToString()) == false.ToString())
            {
                if (MasterIndex != -1)
                {
                    InsertDetail(row);
                }
            }
            else
            {
                //바로저장에서는 행별로 저장 진행하고 있으므로 추가조건
                //1. 저장 후 다시 이동할 DetailIndex를 찾기 어려움
                //2. 여러건에 대한 처리 속도가 현저히 낮음 예: 100건 기본값 설정 시 -> 2분 40초 소모
                if (MasterIndex != -1)
                {
                    InsertDetail(row);
                }
                else
                {
                    SaleDataSave();
                }
            }

            // Stock is refreshed only for the last product of a search. It uses the row's scode
            // column, which is not set in this method.
            if (_bLastProduct)
                SetStockQnt(Int32.Parse(row["pcode"].ToString()), int.Parse(row["scode"].ToString()));

            // 상품묶음 증정을 사용하면
            if (GVar.ConfigDB.AddonBundleDisCount)
            {
                // CheckBonusBundle's result picks the event: "B" runs the bundle discount and "G"
                // the gift. Any other value adds nothing.
                switch (CheckBonusBundle((int)row["pcode"]))
                {
                    case "B": DcEvent_Bundle(pcode); break;
                    case "G": DcEvent_Gift(row, pcode); break;
                }
            }

            // Focus returns to the filled row after save and events. The method returns true on
            // every path that finishes.
            SetFocusRow(_listindex);

            return true;
        }

    }
}
