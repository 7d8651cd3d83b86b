/*
 * Drives a stock report window. The constructor creates the StockMoveTable database object and two
 * config managers: one for form settings and one for grid settings. On Loaded, InitControls fills
 * the filter combos, finder parameters and checkbox states from those settings, user rights and
 * DB/PC add-on flags. ContentRendered then checks view permission and places the last-date column.
 * Closing saves the grid layout and that column's position. The query button, F5 and the search
 * box all reach RefreshSheet(false). F12 sends rows from the queried table with positive current
 * quantity to the barcode print window, either an open one or a new one.
 */
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// 디자인 타임에서 디자이너 표시를 보이지 않도록 함 
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class StockFinalReportUC : MdiChildCommon
    {
        private string m_sIODate = "2000-01-01";
        private StockMoveTable m_dbObject = null;           // 데이터베이스 객체(sql 호출용)
        private DataTable m_dtTable = null;                 // 조회 결과로 받을 테이블
        
        private IConfigManager m_cfgForm = null;            // 로드 세팅값 처리용 클래스
        private IConfigManager m_cfgGrid = null;            // 로드 그리드값 처리용 클래스

        /// <summary>
        /// These three flags are static, so every open instance of this form shares them. Each
        /// InitControls call overwrites them: the first two from DB config and the third from this
        /// form's saved settings.
        /// </summary>
        static bool m_bOfficeProdView = false;              //사업장별 지정방식 (판매상품)
        static bool m_bOfficePCategoryView = false;         //사업장별 지정방식 (판매소분류)
        static bool m_bMultyPriceView = false;              // 다중단가컬럼생략 여부

        Boolean m_bReCalNewBox = false;
        Boolean m_bIODate = false;
        /// <summary>
        /// Set in InitControls together with the visibility of btnStockMove. It is true only when
        /// that button is shown.
        /// </summary>
        Boolean m_bStockMoveYn = false;

        /// <summary>
        /// Both counters go back to zero on every Loaded event, after InitControls has run.
        /// </summary>
        private int _multipricecnt = 0;
        private int _mPriceType = 0;
        int m_Cafe24Key = -1;
        private DataTable m_multiDt = null;

        private DataTable m_dtTable_picking = null;                              // 결과 데이터테이블
        private DataTable m_dtTable_order = null;

        /// <summary>
        /// Assigned only in the constructor and only when AddonChltmdans is on; otherwise it stays
        /// null. The channel sync buttons are shown under the same flag in InitControls.
        /// </summary>
        private ModCafe24 m_ModCafe24;                                        // 카페24 API 사용 모듈
        private int _lastOAuthKey = -1;                                          // 선택된 카페24 쇼핑몰 key
        private DataTable m_dtTable_Err = null;                                  // 상품연동 Error List 

        private DataTable dtSoldTable;                                           // 상품판매 테이블
        private DataTable dtInsertTable;                                         // 상품판매 테이블

        DataTable m_dtTable_copy = null;                                       // 엑셀용 임시 테이블
        private ModNaverMarketApi m_ModNaver;                                 // 네이버 API 사용 모듈
        private DataTable m_dtTable_Err_Naver = null;                           // 상품연동 Error List 

        private bool m_bIsSubTotalTextAdd = false;                                  // 소계 텍스트 추가 여부 - Excel 출력용
        private bool m_bUseCancelShowOnlySubTotal = false;                          // 소계 보기 해제시 전체 합계만 보기 사용여부
        /// <summary>
        /// Read from form config near the end of InitControls. When true,
        /// InitLoadplaceColumnAllShow runs.
        /// </summary>
        private bool m_isLoadplaceColumnShow = false;
        private string m_after_storehouses_loadplace = "";
        private DataTable m_storeHouses_loadplace = null;
        private DataTable m_product_loadplaces = null;
        /// <summary>
        /// 생성자
        /// </summary>
        public StockFinalReportUC()
        {
            // UI 파일 객체 생성
            InitializeComponent();
            
            //재고이동여부 체크
            m_dbObject = new StockMoveTable(GVar.Db);

            // 로드 세팅값 처리용 클래스 생성
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            // 로드 그리드값 처리용 클래스 생성
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // Both market modules are taken from their shared Instance, not created per form. The
            // error tables are reset here so each window starts with no sync errors.
            if (GVar.ConfigDB.AddonChltmdans)
            {
                m_ModCafe24 = ModCafe24.Instance;
                m_ModNaver = ModNaverMarketApi.Instance;
                m_dtTable_Err = null;
                m_dtTable_Err_Naver = null;
            }

        }

        #region - MdiChildCommon 이벤트 -

        #region Loaded 이벤트, ContentRendered 이벤트
        /// <summary>
        /// Loaded 이벤트
        /// </summary>
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // 컨트롤들 초기처 처리
            if (InitControls() == false)
            {
                // Close is not followed by a return, so the counter reset and the buy-price check
                // below still run after a failed initialization.
                Close();
            }
            _multipricecnt = 0;
            _mPriceType = 0;
            // Users without buy-price permission get both the buy price and the buy stock price
            // columns hidden, plus a brief floating notice with a duration argument of 1000.
            if (GVar.Auth.IsShowBuyPrice == false)
            {
                dataGrid1.SetColumnHidden("buyprice", true);
                dataGrid1.SetColumnHidden("buy_stockprice", true);
                // 표시
                FloatMsg.Show(Properties.Resources.Str04213, this,
                            false,
                            1000);

            }
        }

        /// <summary>
        /// ContentRendered 이벤트
        /// </summary>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // 로그인 사용자가 해당 폼을 사용할 수 있는 권한이 있는 지 검사
            if (GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE) == false)
            {
                // The permission check runs at render time. Returning here skips the focus and
                // column placement below for users who may not view the form.
                Close();
                return;
            }

            // 검색 바로 포커스
            fbProduct.Focus();

            #region 마지막 조회일 보기 처리
            // The setting is stored as text with a default of "False". bool.Parse accepts only
            // true/false text in any letter case.
            if (bool.Parse(m_cfgForm.GetValue("최종재고현황_최종출고일표기", bool.FalseString)) == false)
            {
                dataGrid1.SetColumnHidden("lastdate", true);
            }
            else
            {
                // The saved index defaults to the column's current index, so a missing key moves
                // nothing. For example, saved "5" with current index 3 moves the column to 5. A
                // negative saved value is ignored.
                int idx = GMod.ConvertToInt(m_cfgGrid.GetValue("StockFinalReport_lastdate_idx", col_lastdate.VisibleIndex.ToString()));
                if (col_lastdate.VisibleIndex != idx)
                {
                    if (idx >= 0)
                    {
                        col_lastdate.VisibleIndex = idx;
                    }
                }
            }
            #endregion
        }
        #endregion

        #region Closing 이벤트
        /// <summary>
        /// Closing 이벤트
        /// </summary>
        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // 로그인 사용자가 해당 폼을 사용할 수 있는 권한이 있는 지 검사하고, 창이 열릴 때의 정보를 저장하는 함수 호출
            ClosingCommon(m_cfgForm);

            // 그리드 컬럼 위치 저장 처리
            dataGrid1.MjSaveLayout();

            // 마지막 조회일 위치 저장
            m_cfgGrid.SetValue("StockFinalReport_lastdate_idx", col_lastdate.VisibleIndex.ToString());
        }
        #endregion

        /// <summary>
        /// Shortcuts act only with no modifier keys held. F5, F7 and F8 go through PerformClick so
        /// they take the same path as the query, print and Excel buttons.
        /// </summary>
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(btnQuery);
                    break;

                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(btnPrint);
                    break;

                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(btnExcel);
                    break;

                case Key.F12:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        // F12 needs a queried result. A null or empty table shows a message and
                        // stops.
                        if (m_dtTable == null || m_dtTable.Rows.Count == 0)
                        {
                            MessageBox.Show(Properties.Resources.Str04216, GMod.GetApplicationProductName());
                            return;
                        }

                        MdiChildCommon MdiCommon = null;
                        // Looks up an already open barcode print panel by its tag name. A null
                        // result leads to the create-new branch below.
                        MdiCommon = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("BarCodePrintManageUC_", true);                       
                        // Clone copies only the schema. Rows with an empty or "0" pcode, or with
                        // cur_qty of 0 or less, are skipped. For example, cur_qty -2 or 0 is
                        // dropped and 3 is kept.
                        DataTable dt = m_dtTable.Clone();
                        foreach (DataRow row in m_dtTable.Rows)
                        {
                            if (row["pcode"].ToString() == "" || row["pcode"].ToString() == "0") continue;
                            if (GMod.ConvertToDouble(row["cur_qty"]) <= 0) continue;
                            dt.ImportRow(row);
                        }
                        // This second check catches the case where every row was filtered out
                        // above.
                        if (dt == null || dt.Rows.Count == 0)
                        {
                            MessageBox.Show(Properties.Resources.Str04216, GMod.GetApplicationProductName());
                            return;
                        }
                        // The progress dialog is sized to the filtered row count and advances once
                        // per row sent.
                        ProgressDialog progressDlg = new ProgressDialog();
                        progressDlg.Show(Owner, Properties.Resources.Str04287, dt.Rows.Count);
                        if (MdiCommon != null)
                        {
                            // With an open barcode window, every row is passed along with that
                            // window's current m_dtTable.
                            foreach (DataRow row in dt.Rows)
                            {
                                progressDlg.Increase();
                                ((BarCodePrintManageUC)MdiCommon).SetResult(int.Parse(row["pcode"].ToString()), ((BarCodePrintManageUC)MdiCommon).m_dtTable, Double.Parse(row["cur_qty"].ToString()));
                            }
                        }
                        else
                        {
                            // A new barcode window is created by type name and shown. Only the
                            // first row's call passes null as the table; later rows pass the new
                            // window's m_dtTable.
                            MdiCommon = Activator.CreateInstance(Type.GetType("J3Main.BarCodePrintManageUC")) as MdiChildCommon;
                            ((MainWindow)Application.Current.MainWindow).MdiChildShow(MdiCommon);
                            Boolean bFirst = true;
                            foreach (DataRow row in dt.Rows)
                            {
                                progressDlg.Increase();
                                if (bFirst)
                                {
                                    ((BarCodePrintManageUC)MdiCommon).SetResult(int.Parse(row["pcode"].ToString()), null, Double.Parse(row["cur_qty"].ToString()));
                                    bFirst = false;
                                }
                                else
                                    ((BarCodePrintManageUC)MdiCommon).SetResult(int.Parse(row["pcode"].ToString()), ((BarCodePrintManageUC)MdiCommon).m_dtTable, Double.Parse(row["cur_qty"].ToString()));
                            }
                        }
                        // Closed only after every row has been sent in either branch.
                        progressDlg.Close();
                    }
                    break;
            }
        }
        #endregion

        #region - Control 이벤트 -

        #region 인쇄 버튼 클릭 이벤트
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing is refused with a message unless the user has the print right.
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }
            // 출력관련 설정
            MjDataGridPrintContent setting = new MjDataGridPrintContent();

            // The header shows the window title and the login user's office name, and the page is
            // printed landscape.
            setting.Header.Title = this.Title;
            setting.Header.LeftText = GVar.LoginUser.OfficeName;
            
            
            // Landscape
            setting.IsLandscape = true;

            dataGrid1.PrintDialog(setting, false);
        }
        #endregion

        #region 엑셀 버튼 클릭 이벤트
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false, "", false, false, false, true);
        }
        #endregion

        #region 조회 버튼 클릭 이벤트
        /// <summary>
        /// 조회 버튼 클릭 이벤트
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The query button, F5 and the search box Query event all end up here.
            RefreshSheet(false);
        }
        #endregion

        #region 닫기 버튼 클릭 이벤트
        /// <summary>
        /// 닫기 버튼 클릭 이벤트
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // 닫기
            Close();
        }
        #endregion

        #region 조회 버튼 클릭 핸들러
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            // Routes the search box's query through the button, so it shares the F5 path.
            ControlsUtil.PerformClick(btnQuery);
        }
        #endregion

        #endregion

        #region - 초기화 함수 -

        #region InitControls - 컨트롤들 초기화 처리
        /// <summary>
        /// 컨트롤들 초기화 처리
        /// </summary>
        /// <returns></returns>
        private bool InitControls()
        {
            // 공통 컨트롤 초기화
            if (LoadedCommon(m_cfgForm) == false)
            {
                // A false result makes the Loaded handler close the form.
                return false;
            }

            #region 약식 관련 처리
            FillComboBoxUtil.Fill(cmbProductCategory,
              ProductCategoryTable.GetFillComboBoxData(true),
              FillComboBoxUtil.TopItemType.ALL);

            //사업장
            fbOffices.SetTextCode(GVar.LoginUser.OfficeCode, GVar.LoginUser.OfficeName);

            // 사업장 컨트롤
            if (!GVar.LoginUser.IsAdmin && OfficesTable.GetCountAll(GVar.Db, false) > 1 && !GVar.Auth.AllOfficeStockView)
            {
                // Non-admin users with more than one office and without all-office stock view get
                // a locked office picker. The explanatory prompt is governed by a per-PC setting
                // that defaults to true. Answering Yes stores false, so that PC does not ask
                // again.
                if (bool.Parse(GVar.ConfigPC.GetValue("재고조회 권한설명", true.ToString())))   //PC별
                {
                    if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04904, GVar.LoginUser.UserName), Properties.Resources.Str04901, false) == MessageBoxResult.Yes)
                    {
                        GVar.ConfigPC.SetValue("재고조회 권한설명", false.ToString());
                    }
                }
                // The picker is disabled whatever the answer to the prompt.
                fbOffices.IsEnabled = false;
            }

            // 창고 컨트롤 초기화
            FillComboBoxUtil.Fill(cmbStoreHouses,
              StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, ""),
              FillComboBoxUtil.TopItemType.ALL);

            // With AddonGoldentr, the single storehouse combo is hidden and a multi-select combo
            // with the same data is shown. The InitLoadPlace call below follows the same choice.
            if (GVar.ConfigDB.AddonGoldentr == true)
            {
                // 다중 창고 컨트롤 초기화
                FillComboBoxUtil.Fill(cmbStoreHouses_Multi,
                    StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, ""));

                // 컨트롤 변경
                dpStoreHouses.Visibility = Visibility.Collapsed;
                dpStoreHouses_Multi.Visibility = Visibility.Visible;
            }

            #region 상품그룹
            // 상품그룹1
            FillComboBoxUtil.Fill(cmbProductCategory2,
                ProductCategoryGroupTable.GetFillComboBoxData("product_category2"),
                    FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("최종재고현황_상품그룹1", "-1"));

            // 상품그룹2
            FillComboBoxUtil.Fill(cmbProductCategory3,
                ProductCategoryGroupTable.GetFillComboBoxData("product_category3"),
                    FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("최종재고현황_상품그룹2", "-1"));
            #endregion

            // 제조사
            FillComboBoxUtil.Fill(cmbMaker,
                ProductMakerTable.GetFillComboBoxData(),
                    FillComboBoxUtil.TopItemType.ALL);

            if (GVar.ConfigDB.AddonWms)
            {
                dck_Rack.Visibility = Visibility.Visible;
                // The rack combo uses the login user's storehouse. The rack case combo is filled
                // from the rack's selected value cast to int, so the rack combo must hold an int
                // value right after it is filled.
                FillComboBoxUtil.Fill(cmbRack,
                    WmsRackTable.GetFillComboBoxData(GVar.LoginUser.StoreHouseCode, ""),
                    FillComboBoxUtil.TopItemType.ALL);

                dck_RackCase.Visibility = Visibility.Visible;
                FillComboBoxUtil.Fill(cmbRackCase,
                    WmsRackCaseTable.GetFillComboBoxData((int)cmbRack.SelectedValue, ""),
                    FillComboBoxUtil.TopItemType.ALL);
            }
            if (GVar.ConfigDB.AddonJejoPro)
            {
                dpProdType.Visibility = Visibility.Visible;
                // With AddonJejoPro, the product type filter is shown and restores its saved
                // selection, defaulting to "-1".
                FillComboBoxUtil.Fill(cmbProdType,
                    ProductTypeTable.GetFillComboBoxData(),
                    FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProdType", "-1"));
            }

            // 상품 컨트롤 초기화
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))       //KOFAS넘버,DB검색
            {
                // The product finder parameters depend on two PC settings, and the first one wins
                // if both are set. All three variants ask for multi-select, no box or set data, no
                // multi-quantity view and stock-report mode.
                var aa = new ProductDalvazoFindWindow.Params("");
                aa.IsAllowMultiSelect = true;
                aa.IsShowBoxData = false;
                aa.IsShowSetData = false;
                aa.IsMultiQtyView = false;
                aa.IsStockReportYn = true;
                fbProduct.Parms = aa;
            }
            else
            {
                if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))       //약식설정
                {
                    var aa = new ProductInformalFindWindow.Params("");
                    aa.IsAllowMultiSelect = true;
                    aa.IsShowBoxData = false;
                    aa.IsShowSetData = false;
                    aa.IsMultiQtyView = false;
                    aa.IsStockReportYn = true;
                    fbProduct.Parms = aa;
                }
                else
                {
                    var aa = new ProductFindWindow.Params("");
                    aa.IsAllowMultiSelect = true;
                    aa.IsShowBoxData = false;
                    aa.IsShowSetData = false;
                    aa.IsMultiQtyView = false;
                    aa.IsStockReportYn = true;
                    fbProduct.Parms = aa;

                }
            }
            // Overwrites the shared static flag from this form's settings on each load.
            m_bMultyPriceView = bool.Parse(m_cfgForm.GetValue("최종재고현황_다중단가컬럼생략", "False"));
            #endregion
            #region 과표 관련 처리
            // With AddonAllalor, the keep-quantity checkbox is shown and starts checked when no
            // value has been saved, because the default is "True".
            if (GVar.ConfigDB.AddonAllalor)
            {
                dck_KeepQty.Visibility = Visibility.Visible;
                if (m_cfgForm.GetValue("chkKeepQty", true.ToString()) == true.ToString())
                    chkKeepQty.IsChecked = true;
                else
                    chkKeepQty.IsChecked = false;
            }
            #endregion
            #region 매입 거래처 체크
            // 매입거래처대입
            CustomersFindWindow.Params vparams = new CustomersFindWindow.Params("");
            // The buy-side customer finder allows picking several customers but not adding new
            // ones.
            vparams.BizMode = BizMode.BUY;
            vparams.IsAllowAddNew = false;
            vparams.IsAllowMultiSelect = true;
            fbCustomersBuy.Parms = vparams;
            #endregion

            // 부가세 콤보 박스
            List<KeyValuePair<int, string>> listProdVat = new List<KeyValuePair<int, string>>();
            // VAT filter keys run from 0 to 3, and the first entry is selected by default.
            listProdVat.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05470));
            listProdVat.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05472));
            listProdVat.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str05462));
            listProdVat.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str05463));
            cmbProdVat.ItemsSource = listProdVat;
            cmbProdVat.SelectedIndex = 0;

            // Sort keys are 0, 1 and 2, where 2 orders by load place. SelectedValuePath "Key" lets
            // the saved integer, defaulting to 0, select the matching entry.
            List<KeyValuePair<int, string>> listOrderBy = new List<KeyValuePair<int, string>>();
            listOrderBy.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00908));
            listOrderBy.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str14210));
            listOrderBy.Add(new KeyValuePair<int, string>(2, "적재위치순"));

            cmbOrderBy.ItemsSource = listOrderBy;
            cmbOrderBy.SelectedValuePath = "Key";
            cmbOrderBy.DisplayMemberPath = "Value";
            cmbOrderBy.SelectedValue = GMod.ConvertToInt(m_cfgForm.GetValue("최종재고현황_조회_정렬", "0"));

            InitSpread();

            // Only the exact text "False" unchecks the box. Any other stored value, such as
            // "True", checks it, and a missing key gets the default "False".
            if (m_cfgForm.GetValue("재고_0_포함", false.ToString()) == false.ToString())
                chkStockZeroInc.IsChecked = false;
            else
                chkStockZeroInc.IsChecked = true;

            if (m_cfgForm.GetValue("비재고_포함", false.ToString()) == false.ToString())
                chkManageInc.IsChecked = false;
            else
                chkManageInc.IsChecked = true;
            
            // Unlike the two checkboxes above, this one uses bool.Parse on the stored subtotal
            // setting.
            chkSubTotal.IsChecked = bool.Parse(m_cfgForm.GetValue("소계_보기", false.ToString()));

            if (GVar.ConfigDB.AddonGoldentr)
            {
                // The office code comes from fbOffices, set earlier to the login office, and
                // int.Parse needs it to be numeric. The storehouse argument matches the combo made
                // visible by the AddonGoldentr switch above.
                InitLoadPlace(int.Parse(fbOffices.Code), FillComboBoxUtil.GetComboBoxEditString(cmbStoreHouses_Multi, false), "");
            }
            else
            {
                InitLoadPlace(int.Parse(fbOffices.Code), cmbStoreHouses.SelectedValue, "");
            }

            #region 사업장별 지정상품만 표현 one shop
            // Both office-restriction flags come from DB-wide config, default to False, and are
            // shared by all instances through static fields.
            m_bOfficeProdView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False"));
            m_bOfficePCategoryView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False"));
            #endregion

            //재고 보정 버튼 표시 여부
            if (GVar.Db.DbUser == "dbuser01"
                || GVar.Db.DbUser == "dbuser02"
                || GVar.Db.DbUser == "dbuser03"
                || GVar.Db.DbUser == "dbuser04")
            {
                // The stock correction button and m_bStockMoveYn are turned on only for the four
                // database login names listed above.
                btnStockMove.Visibility = Visibility.Visible;   //재고보정버튼
                m_bStockMoveYn = true;
            }
            else
            {
                btnStockMove.Visibility = Visibility.Collapsed;
                m_bStockMoveYn = false;
            }

            #region 사업장 검색 창 초기화


            // The office finder allows multi-select. AddonOfficesDirector additionally sets
            // IsOfficeXOffice on the same parameters before they are assigned.
            OfficesFindWindow.Params vParams = new OfficesFindWindow.Params("");
            vParams.IsAllowMultiSelect = true;

            // 전체 사업장에서 조회 가능 체크
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                vParams.IsOfficeXOffice = true;
            }
            fbOffices.Parms = vParams;

            #endregion

            #region 매입처 정보 권한 체크
            // Users without rights to see buy-customer data lose the buy-customer filter panel.
            if (!GVar.Auth.IsVisibleCustBuyInfo)
            {
                dplCustBuy.Visibility = Visibility.Collapsed;
            }
            #endregion

            if (GVar.ConfigDB.AddonGoldentr)
            {
                // The stock offset button appears only under AddonGoldentr, the same flag that
                // switches on the multi-storehouse combo.
                btnStockOffset.Visibility = Visibility.Visible;
            }

            #region 채널pos
            if (GVar.ConfigDB.AddonChltmdans)
            {
                // The Cafe24 and Naver sync controls show under the same flag that makes the
                // constructor fetch those modules, so the buttons appear only when the modules are
                // set.
                spProdOutSync.Visibility = Visibility.Visible;
                btnProdOutSync.Visibility = Visibility.Visible;
                btnProdOutSyncNaver.Visibility = Visibility.Visible;
                spProdOutSyncNaver.Visibility = Visibility.Visible;
            }
            #endregion
            // The setting is parsed with bool.Parse. When true, the load-place columns are set up
            // before initialization reports success.
            m_isLoadplaceColumnShow = bool.Parse(m_cfgForm.GetValue("최종재고현황_적재위치칼럼표시", false.ToString()));
            if (m_isLoadplaceColumnShow == true)
            {
                InitLoadplaceColumnAllShow();
            }
            // Returning true lets the Loaded handler keep the form open.
            return true;
        }
        #endregion
        #endregion
    }
}
