/*
 * Drives the product Excel import screen: it handles the buttons, the keys and the log list, and
 * it sets up the controls from configuration. Clicking Import runs a fixed chain: control
 * validation, a yes/no confirmation that shows the row range, Excel data validation, and then
 * DataImport. After a successful import, the column choices in the field combo boxes are saved to
 * the column mapping cache, keyed by m_cfgForm and the Excel headers. InitControls must run first,
 * because it loads the form settings into m_cfgForm through LoadedCommon, shows or collapses
 * add-on sections from GVar.ConfigDB flags, fills the office and storehouse combos and restores
 * saved options. The log list handlers all lead to CopyLog, SaveLog, DeleteLog or
 * ExcelCellSelection, and many small click handlers only show help text built from resource
 * strings.
 */
using DevExpress.Xpf.Grid;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// ProductImportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductImportUC : MdiChildCommon
    {
        #region 사용자 정의 함수
        /// <summary>
        /// Sets the wait cursor first and puts the arrow cursor back on every exit: bad controls, a
        /// No answer, bad Excel data, a failed import and the success path.
        /// </summary>
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            // 커서 모양 변경
            this.Cursor = Cursors.Wait;
            // 유효성검사
            if (!IsValidControls()) { this.Cursor = Cursors.Arrow; return; }

            // The third argument is an inclusive row count, so from 2 to 11 gives 11 - 2 + 1 = 10
            // rows.
            string strMessage = string.Format(J3Main.Properties.Resources.Str04379, m_fromIndex, m_toIndex, (m_toIndex - m_fromIndex + 1));
            // Five resource lines go before the range line, each followed by a blank line, so the
            // range sentence is the last part of the confirmation.
            strMessage = J3Main.Properties.Resources.Str04380 + "\n\n" +
                        J3Main.Properties.Resources.Str04381 + "\n\n" +
                        J3Main.Properties.Resources.Str04382 + "\n\n" +
                        J3Main.Properties.Resources.Str04383 + "\n\n" +
                        J3Main.Properties.Resources.Str04384 + "\n\n" + strMessage;

            // 확인
            if (MjLib.MsgBox.ShowYesNo(strMessage) != MessageBoxResult.Yes)
            {
                this.Cursor = Cursors.Arrow;
                return;
            }

            // The same resource Str04388 is logged after validation on both the failure and the
            // success branch, so the log closes that step either way.
            AddLog(J3Main.Properties.Resources.Str04390);

            // 엑셀 데이터에 문제유무
            if (!IsValidExcelData())
            {
                this.Cursor = Cursors.Arrow;
                AddLog(J3Main.Properties.Resources.Str04388);
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04385, GMod.GetApplicationProductName());
                return;
            }
            AddLog(J3Main.Properties.Resources.Str04388);

            // Logged just before DataImport, so a failure entry written later follows it in the
            // log.
            AddLog(J3Main.Properties.Resources.Str04395);

            // 가져오기
            if (!DataImport())
            {
                this.Cursor = Cursors.Arrow;

                // On failure no column mapping is saved. The cursor is set to arrow here and again
                // after the if/else.
                AddLog(J3Main.Properties.Resources.Str04386);
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04394, GMod.GetApplicationProductName());
            }
            else
            {
                // ─── 성공 시 ColumnMapping 캐시 갱신 ───
                try
                {
                    // 사용자가 선택한 (엑셀 header → 우리 field) 매핑을 디스크에 저장
                    Dictionary<string, int> dicMapping = new Dictionary<string, int>();
                    // Walks the combo boxes under fieldComboBoxes. A combo is skipped if its Tag
                    // is not a ComboBoxTag, if its field is "temp", or if nothing is chosen (index
                    // 0).
                    foreach (var combo in ControlsUtil.FindVisualChildren_Ver2<MjWpfControls.MjComboBox>(fieldComboBoxes))
                    {
                        var tag = combo.Tag as ComboBoxTag;
                        if (tag == null) continue;
                        if (tag.field == "temp") continue;
                        if (combo.SelectedIndex <= 0) continue; // 0 = [선택 없음]
                        // combo index는 0=[선택 없음], 1부터는 cmbSheet item 순서대로
                        int columnIdx = combo.SelectedIndex - 1;
                        // Index 0 is the "no selection" entry, so SelectedIndex 3 maps to Excel
                        // column 2. If two combos share a field, the later one overwrites the
                        // earlier entry.
                        dicMapping[tag.field] = columnIdx;
                    }
                    // Save is called only when at least one combo had a real choice. An exception
                    // from Save or GetExcelHeaders is caught below and only logged, because the
                    // import has already succeeded.
                    if (dicMapping.Count > 0)
                    {
                        BaseClasses.ModColumnMappingCache.Save(
                            m_cfgForm, GetExcelHeaders(), dicMapping);
                        AddLog(J3Main.Properties.Resources.Str14327);
                    }
                }
                catch (Exception exCache)
                {
                    // 캐시 저장 실패해도 import는 성공한 상태이므로 알림만
                    AddLog(string.Format(J3Main.Properties.Resources.Str14328, exCache.Message));
                }
            }

            // 커서 모양 변경
            this.Cursor = Cursors.Arrow;
            // This final log line is written after both DataImport outcomes, but not after the
            // early returns above.
            AddLog(J3Main.Properties.Resources.Str04389);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Enter on an empty path acts like clicking btnOpen. With text present, a successful
        /// MyMoveFocus marks the key handled. Otherwise, which includes every key on an empty box,
        /// focus is put back on txtPath.
        /// </summary>
        private void txtPath_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (txtPath.Text == string.Empty && e.Key == Key.Return)
                ControlsUtil.PerformClick(btnOpen);

            if (txtPath.Text != string.Empty && ControlsUtil.MyMoveFocus(sender, e, true))
            {
                e.Handled = true;
            }
            else
            {
                txtPath.Focus();
            }
        }

        /// <summary>
        /// Uses the same open logic as the Enter shortcut in txtPath by clicking btnOpen.
        /// </summary>
        private void btnPath_Click(object sender, RoutedEventArgs e)
        {
            ControlsUtil.PerformClick(btnOpen);
        }

        private void cmbSheet_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means there was no earlier selection, so the sheet reloads
            // only when the user changes from one sheet to another. The null checks stop it when
            // the combo or its selection is missing.
            if (e.RemovedItems.Count == 0 || cmbSheet == null || cmbSheet.SelectedItem == null) return;

            // Clears the multi-price counts before loading so values from the previous sheet don't
            // carry over.
            txtMultiPriceNum.Text = "0";
            txtMultiPriceNum_BUY.Text = "0";

            // If the new sheet fails to load, ResetControls clears the screen instead of leaving a
            // half-loaded state.
            if (!LoadExcelSheet())
            {
                ResetControls();
                return;
            }
        }

        private void chkRange_Click(object sender, RoutedEventArgs e)
        {
            // From/To are enabled only when IsChecked is exactly true. A null (indeterminate)
            // state disables them like false.
            if (chkRange.IsChecked == true)
            {
                txtFrom.IsEnabled = true;
                txtTo.IsEnabled = true;
            }
            else
            {
                txtFrom.IsEnabled = false;
                txtTo.IsEnabled = false;
            }
        }

        /// <summary>
        /// The toolbar buttons pass true to the log helpers. The keyboard and context-menu paths
        /// pass false.
        /// </summary>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            CopyLog(true);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            SaveLog(true);
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            DeleteLog(true);
        }

        private void listViewLog_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.A:
                    // The modifiers must equal Control exactly, so Ctrl+Shift+A, C or S does
                    // nothing here. Delete needs no modifier.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                        listViewLog.SelectAll();
                    break;
                case Key.C:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                        CopyLog(false);
                    break;
                case Key.S:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                        SaveLog(false);
                    break;
                case Key.Delete:
                    DeleteLog(false);
                    break;
                case Key.Return:
                    // The selected item is cast to ListViewLog. With no selection this passes null
                    // to ExcelCellSelection.
                    ExcelCellSelection((ListViewLog)listViewLog.SelectedItem);
                    break;
                default:
                    break;
            }
        }

        private void listViewLog_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Uses the DataContext of the element under the mouse. A double-click on anything
            // whose DataContext is not a ListViewLog does nothing.
            ListViewLog x = (e.OriginalSource as FrameworkElement).DataContext as ListViewLog;
            if (x != null)
            {
                ExcelCellSelection(x);
            }
        }

        private void mnuCopy_Click(object sender, RoutedEventArgs e)
        {
            CopyLog(false);
        }

        private void mnuSave_Click(object sender, RoutedEventArgs e)
        {
            SaveLog(false);
        }

        private void mnuDelete_Click(object sender, RoutedEventArgs e)
        {
            DeleteLog(false);
        }

        private void mnuSelectAll_Click(object sender, RoutedEventArgs e)
        {
            listViewLog.SelectAll();
        }

        /// <summary>
        /// This and the handlers below only show fixed help text built from resource strings under
        /// the product name. They change no state.
        /// </summary>
        private void btnCompare_Click(object sender, RoutedEventArgs e)
        {
            MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04480, GMod.GetApplicationProductName());

        }

        private void btnName_Click(object sender, RoutedEventArgs e)
        {
            MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str05877 + "\n\n" +
                      J3Main.Properties.Resources.Str05876
                      , GMod.GetApplicationProductName());
        }

        private void btnCode_Click(object sender, RoutedEventArgs e)
        {
            MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04479 + "\n\n" +
                       J3Main.Properties.Resources.Str05113
                       , GMod.GetApplicationProductName());
        }

        private void btnBankbook_Click(object sender, RoutedEventArgs e)
        {
            MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str05122 + "\n\n" +
                       J3Main.Properties.Resources.Str05138
                       , GMod.GetApplicationProductName());
        }

        private void btnVattype_Click(object sender, RoutedEventArgs e)
        {
            MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str05123 + "\n\n" +
                       J3Main.Properties.Resources.Str05124 + "\n" +
                       J3Main.Properties.Resources.Str05129 + "\n" +
                       J3Main.Properties.Resources.Str05126 + "\n\n" +
                       J3Main.Properties.Resources.Str05142
                       , GMod.GetApplicationProductName());
        }

        private void btnTradestopYn_Click(object sender, RoutedEventArgs e)
        {
            MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str05127 + "\n\n" +
                       J3Main.Properties.Resources.Str05125 + "\n" +
                       J3Main.Properties.Resources.Str05128 + "\n\n" +
                       J3Main.Properties.Resources.Str05143
                       , GMod.GetApplicationProductName());
        }

        private void btnBuyPriceNo_Click(object sender, RoutedEventArgs e)
        {
            MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str05136 + "\n\n" +
                       J3Main.Properties.Resources.Str05139
                       , GMod.GetApplicationProductName());
        }

        private void btnBuyDcrate_Click(object sender, RoutedEventArgs e)
        {
            MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str05133 + "\n\n" +
                       J3Main.Properties.Resources.Str05135
                       , GMod.GetApplicationProductName());
        }

        private void btnSalePriceNo_Click(object sender, RoutedEventArgs e)
        {
            MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str05134 + "\n\n" +
                       J3Main.Properties.Resources.Str05149
                       , GMod.GetApplicationProductName());
        }

        private void btnSaleDcrate_Click(object sender, RoutedEventArgs e)
        {
            // Reuses the second resource line of the purchase discount help, Str05135, with a
            // different heading.
            MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str05150 + "\n\n" +
                       J3Main.Properties.Resources.Str05135
                       , GMod.GetApplicationProductName());
        }

        private void btnPrintRecvbl_Click(object sender, RoutedEventArgs e)
        {
            MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str05152 + "\n\n" +
                        J3Main.Properties.Resources.Str05147 + "\n" +
                        J3Main.Properties.Resources.Str05148 + "\n" +
                        J3Main.Properties.Resources.Str05154 + "\n\n" +
                        J3Main.Properties.Resources.Str05144
                        , GMod.GetApplicationProductName());
        }

        private void btnSettlementDay_Click(object sender, RoutedEventArgs e)
        {
            MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str05151 + "\n\n" +
                        J3Main.Properties.Resources.Str05153
                        , GMod.GetApplicationProductName());
        }

        private void btnLimitAmtOffYn_Click(object sender, RoutedEventArgs e)
        {
            MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str05145 + "\n\n" +
                       J3Main.Properties.Resources.Str05146 + "\n" +
                       J3Main.Properties.Resources.Str05156 + "\n\n" +
                       J3Main.Properties.Resources.Str05157 + "\n\n" +
                       J3Main.Properties.Resources.Str05158, GMod.GetApplicationProductName());
        }

        private void btnHidden_Click(object sender, RoutedEventArgs e)
        {
            MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04492 + "\n\n" +
                       J3Main.Properties.Resources.Str04490 + "\n" +
                       J3Main.Properties.Resources.Str04489 + "\n\n" +
                       J3Main.Properties.Resources.Str04514, GMod.GetApplicationProductName());
        }
        #endregion

        #region 프로시저 함수
        /// <summary>
        /// Returns false only when LoadedCommon fails, otherwise true. LoadedCommon must run first
        /// because m_cfgForm values are read further down (cmbCompare, cmbOverwrite, the checkbox
        /// states).
        /// </summary>
        private bool InitControls()
        {
            // 설정 불러오기
            if (!LoadedCommon(m_cfgForm)) return false;

            if (GVar.ConfigDB.AddonShopManage) tbShop.Visibility = Visibility.Visible;
            else tbShop.Visibility = Visibility.Collapsed;

            m_bAllalorOptionYn = GVar.ConfigDB.AddonAllalor;
            if (m_bAllalorOptionYn)
                tbAllalor.Visibility = Visibility.Visible;
            else
                tbAllalor.Visibility = Visibility.Collapsed;

            if (GVar.ConfigDB.AddonBritetiaCST) tbBritetia.Visibility = Visibility.Visible;
            else tbBritetia.Visibility = Visibility.Collapsed;

            // The Renlevik tab needs both the add-on flag and one specific login user ID. Any
            // other user gets it collapsed.
            if (GVar.ConfigDB.AddonRenlevik && GVar.LoginUser.UserID == "sampleuser_acct") tbRenlevik.Visibility = Visibility.Visible;
            else tbRenlevik.Visibility = Visibility.Collapsed;

            if (GVar.ConfigDB.AddonBoxManage2) tbBoxManage2.Visibility = Visibility.Visible;
            else tbBoxManage2.Visibility = Visibility.Collapsed;

            // The box-only order panels are shown only when this config value is "1". Otherwise
            // they keep the visibility they already have, since this method does not collapse
            // them.
            if (GVar.ConfigDB.GetValue("ON주문시박스관리", "0") == "1")
            {
                dpEordIsBoxOnlyOrd.Visibility = System.Windows.Visibility.Visible;
                dpEordIsBoxOnlyOrdDesc.Visibility = System.Windows.Visibility.Visible;
            }

            

            // 상품크기
            InitDataGrid();

            // With the Soltelio add-on several labels get other resource texts and the storehouse
            // panel is hidden.
            if (GVar.ConfigDB.AddonSoltelio)
            {
                lblCode2.Content = J3Main.Properties.Resources.Str04215;
                lblMaker.Content = J3Main.Properties.Resources.Str04214;
                lblBigo.Content = J3Main.Properties.Resources.Str01299;
                lblColorName.Content = J3Main.Properties.Resources.Str00096;
                dpStoreHouses.Visibility = Visibility.Collapsed;

                lblProd_wt.Content = J3Main.Properties.Resources.Str02914;
            }



            // 쇼핑몰연동
            if (GVar.ConfigDB.AddonShopLinker)
            {
                lblSlinkercode.Content = "전용코드";
                dpSlinker.Visibility = Visibility.Visible;
            }

            // 고도몰5
            if (GVar.ConfigDB.AddonGodo5)
            {
                // Optional sections like this one are shown by giving their row a 30-pixel height
                // and making the panel visible.
                rdf_Godo5.Height = new GridLength(30);
                dpGodo5.Visibility = Visibility.Visible;
            }

            // 카페24
            if (GVar.ConfigDB.AddonCafe24)
            {
                rdf_Cafe24.Height = new GridLength(30);
                dpCafe24.Visibility = Visibility.Visible;
                rdf_Cafe24_2.Height = new GridLength(30);
                dpCafe24_prod_code.Visibility = Visibility.Visible;
                dpCafe24_opt_code.Visibility = Visibility.Visible;
                // The Cafe24 code2 field needs both the Cafe24 and Allalor add-ons.
                if (GVar.ConfigDB.AddonAllalor) dpCafe24_code2_allalor.Visibility = Visibility.Visible;
            }
            // 소비기한
            if (GVar.ConfigDB.AddonExpriation) tbExpriation.Visibility = Visibility.Visible;
            else tbExpriation.Visibility = Visibility.Collapsed;

            // 로트코드
            if (GVar.ConfigDB.AddonLotManage) tbLotCode.Visibility = Visibility.Visible;
            else tbLotCode.Visibility = Visibility.Collapsed;

            // 제조일자
            if (GVar.ConfigDB.AddonJejoPro) tbMake.Visibility = Visibility.Visible;
            else tbMake.Visibility = Visibility.Collapsed;

            // 플레이오토 연동적용
            if (GVar.ConfigDB.AddonPlayAuto)
            {
                rdf_PlayAuto.Height = new GridLength(30);
                dpPlayAutoMst.Visibility = Visibility.Visible;
                dpPlayAutoOpt.Visibility = Visibility.Visible;
            }
            // 추가요청 : 상품가져오기 탭에 [오픈마켓상품코드],[오픈마켓옵션코드] 항목 추가
            // 자체 오픈마켓 연동용 마스터 설정으로 구분
            if (GVar.ConfigDB.AddonMjOpenMarket)
            {
                // mjCombosArray is assigned only when AddonMjOpenMarket is on. This method leaves
                // it untouched otherwise, so code that reads it must allow for that.
                mjCombosArray = new MjWpfControls.MjComboBox[] { cmbNaverPcode, cmbNaverOPcode, cmb11stPcode, cmb11stOPcode, cmbCoupangPcode, cmbCoupangOPcode };
                tbOpenMarket.Visibility = Visibility.Visible;
            }
            else
            {
                tbOpenMarket.Visibility = Visibility.Collapsed;
            }

            //창고별수량정보
            if (GVar.ConfigDB.AddonGoldentr)
            {
                dpInvPackQty.Visibility = Visibility.Visible;
            }

            // 사업자구분 초기화
            InitComboBox();
            // InitComboBox runs first. With AddonOfficesDirector the office data is fetched with
            // the extra argument 1. Both branches add an ALL top item.
            if (GVar.ConfigDB.AddonOfficesDirector)
                FillComboBoxUtil.Fill(cmbOffice, 
                    DbObject.OfficesTable.GetFillComboBoxData(false, 1),
                    FillComboBoxUtil.TopItemType.ALL);
            else
                FillComboBoxUtil.Fill(cmbOffice, 
                    DbObject.OfficesTable.GetFillComboBoxData(false),
                    FillComboBoxUtil.TopItemType.ALL);

            // 창고
            FillComboBoxUtil.Fill(cmbStoreHouses, DbObject.StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, "s.code asc"),
                FillComboBoxUtil.TopItemType.NONE);
            // Index 0 is the ALL entry, so > 0 means one office is selected. Only then is
            // cmbSHouse filled for that office, using SelectedValue cast to int.
            if (cmbOffice.SelectedIndex > 0)
            {
                OnlyAllStoreHouse(1);
                FillComboBoxUtil.Fill(cmbSHouse, DbObject.StoreHousesTable.GetFillComboBoxData((int)cmbOffice.SelectedValue, "s.code asc"),
                    FillComboBoxUtil.TopItemType.ALL);
            }
            else
                OnlyAllStoreHouse(0);

            

            // int.Parse and bool.Parse below throw if the stored setting is not a valid integer or
            // boolean. The defaults apply only when the key is absent.
            cmbCompare.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbCompare", "0"));

            cmbOverwrite.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbOverwrite", "0"));

            chkNotBindingEmptyDataColumn.IsChecked = bool.Parse(m_cfgForm.GetValue("상품엑셀가져오기_빈데이터칼럼_바인딩안함", true.ToString()));

            // 변경내용 특이사항
            if (cmbOverwrite.SelectedIndex == 0)
            {
                ChangeBold(false);
                imgName_Basic.Visibility = Visibility.Hidden;
                imgName_Emphasis.Visibility = Visibility.Visible;
            }
            else
            {
                ChangeBold(true);
                imgName_Basic.Visibility = Visibility.Visible;
                imgName_Emphasis.Visibility = Visibility.Hidden;
            }


            string tempPath = J3Main.Properties.Settings.Default.ImportExcelPath_Product;
            // The last import path is restored only if the file still exists. Otherwise the
            // setting is cleared and saved so the stale path is not offered again.
            if (File.Exists(tempPath))
            {
                txtPath.Text = tempPath;
            }
            else
            {
                J3Main.Properties.Settings.Default.ImportExcelPath_Product = string.Empty;
                J3Main.Properties.Settings.Default.Save();
            }
            // Bowl fields are shown or hidden together, and their two rows get 30 or 0 height to
            // match.
            if (GVar.IsBowlUse)
            {
                dplBowl_bcode1.Visibility = Visibility.Visible;
                dplBowl_bcode2.Visibility = Visibility.Visible;
                dplBowl_bcode3.Visibility = Visibility.Visible;
                dplBowlPackqty.Visibility = Visibility.Visible;

                rdf_Bowl1.Height = new GridLength(30);
                rdf_Bowl2.Height = new GridLength(30);
            }
            else
            {
                dplBowl_bcode1.Visibility = Visibility.Collapsed;
                dplBowl_bcode2.Visibility = Visibility.Collapsed;
                dplBowl_bcode3.Visibility = Visibility.Collapsed;
                dplBowlPackqty.Visibility = Visibility.Collapsed;

                rdf_Bowl1.Height = new GridLength(0);
                rdf_Bowl2.Height = new GridLength(0);
            }

            lbl_MutilPrice_Setting();

            //리워즈몰적립율
            if (GVar.ConfigDB.AddonPointManage)
            {
                dcp_PointRate.Visibility = Visibility.Visible;
            }
            // The converter is used below to set rdf_1 to "0" or "1*".
            var gridLengthConverter = new GridLengthConverter();

            // 라벨 변경
            if (GVar.ConfigDB.AddonJHService)
            {
                lblName.Content = "판매상품명";
                lblPce_bcode1.Content = "판매상품코드";
                lblPce_bcode2.Content = "판매상품코드2";
                lblPce_bcode3.Content = "판매상품코드3";
                lblProd_cate_code2.Content = "상품과목";
                lblProd_cate_code3.Content = "원장";
                lblSalePrice.Content = "판매단가";


                lblProd_cate_code2.Content = "상품과목";
                lblProd_cate_code3.Content = "원장";
                string cmd = "";
                cmd = "SELECT * FROM options AS s";
                cmd += " WHERE";
                cmd += " s.optname LIKE '상품추가항목명칭%'";

                DataTable dt2 = GVar.Db.GetDataTable(cmd);

                if (dt2 != null)
                {
                    for (int idx = 0; idx < dt2.Rows.Count; idx++)
                    {
                        DataRow dataRow = dt2.Rows[idx];
                        switch (dataRow["optname"].ToString())
                        {
                            case "상품추가항목명칭_1":
                                // This continue moves to the next row of the for loop, so an empty
                                // optvalue leaves the label's current text unchanged.
                                if (string.IsNullOrEmpty(dataRow["optvalue"].ToString())) continue;
                                lblUserDefine1.Content = dataRow["optvalue"].ToString();
                                break;
                            case "상품추가항목명칭_2":
                                if (string.IsNullOrEmpty(dataRow["optvalue"].ToString())) continue;
                                lblUserDefine2.Content = dataRow["optvalue"].ToString();
                                break;
                            case "상품추가항목명칭_3":
                                if (string.IsNullOrEmpty(dataRow["optvalue"].ToString())) continue;
                                lblUserDefine3.Content = dataRow["optvalue"].ToString();
                                break;
                            case "상품추가항목명칭_4":
                                if (string.IsNullOrEmpty(dataRow["optvalue"].ToString())) continue;
                                lblUserDefine4.Content = dataRow["optvalue"].ToString();
                                break;
                            case "상품추가항목명칭_5":
                                if (string.IsNullOrEmpty(dataRow["optvalue"].ToString())) continue;
                                lblUserDefine5.Content = dataRow["optvalue"].ToString();
                                break;
                            case "상품추가항목명칭_6":
                                if (string.IsNullOrEmpty(dataRow["optvalue"].ToString())) continue;
                                lblUserDefine6.Content = dataRow["optvalue"].ToString();
                                break;
                            case "상품추가항목명칭_7":
                                if (string.IsNullOrEmpty(dataRow["optvalue"].ToString())) continue;
                                lblUserDefine7.Content = dataRow["optvalue"].ToString();
                                break;
                            case "상품추가항목명칭_8":
                                if (string.IsNullOrEmpty(dataRow["optvalue"].ToString())) continue;
                                lblUserDefine8.Content = dataRow["optvalue"].ToString();
                                break;
                            case "상품추가항목명칭_9":
                                if (string.IsNullOrEmpty(dataRow["optvalue"].ToString())) continue;
                                lblUserDefine9.Content = dataRow["optvalue"].ToString();
                                break;
                            case "상품추가항목명칭_10":
                                if (string.IsNullOrEmpty(dataRow["optvalue"].ToString())) continue;
                                lblUserDefine10.Content = dataRow["optvalue"].ToString();
                                break;
                            default:
                                break;
                        }
                    }
                }

                // Collapsing rdf_1 to height 0 hides the row that the checkbox would otherwise
                // control.
                chkUserDefineView.Visibility = Visibility.Collapsed;
                rdf_1.Height = (GridLength)gridLengthConverter.ConvertFromString("0");

            }
            else
            {
                chkUserDefineView.Visibility = Visibility.Visible;
                rdf_1.Height = (GridLength)gridLengthConverter.ConvertFromString("1*");

                // Restores the saved checkbox state (default false) and applies it at once through
                // UpdateUserDefine.
                chkUserDefineView.IsChecked = bool.Parse(m_cfgForm.GetValue("상품엑셀가져오기_상품추가항목명칭표기", false.ToString()));

                UpdateUserDefine(chkUserDefineView.IsChecked == true);
            }

            return true;
        }

        /// <summary>
        /// Sets the lblMultiPriceN labels from multi_price_name rows with biztype 1. The first
        /// query returns 0 when there are no rows (ifnull), and the second query runs only when
        /// some seq is above 0.
        /// </summary>
        private void lbl_MutilPrice_Setting()
        {
            string cmd = "select ifnull(max(seq),0) as seq from multi_price_name where biztype = 1";

            int seq;

            DataTable dt = GVar.Db.GetDataTable(cmd);
            DataRow dr = dt.Rows[0];
            if (int.Parse(dr["seq"].ToString()) > 0)
            {
                cmd = "select seq, pricename from multi_price_name where biztype = 1";

                dt.Dispose();
                dt = GVar.Db.GetDataTable(cmd);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    seq = i + 1;

                    if (i < dt.Rows.Count)
                    {
                        dr = dt.Rows[i];

                        // Row i is used only when its seq equals i + 1. For rows with seq 1, 2 and
                        // 4, labels 1 and 2 are set and the third row is skipped because 4 is not
                        // 3.
                        if (int.Parse(dr["seq"].ToString()) == seq)
                        {
                            if (dr["pricename"].ToString() != string.Empty)
                            {
                                // The label is looked up by name. A missing control returns null
                                // and is skipped, and an empty pricename leaves the existing label
                                // text.
                                Label pname = (Label)this.FindName("lblMultiPrice" + seq.ToString());
                                if (pname != null)
                                {
                                    pname.Content = dr["pricename"].ToString();
                                }
                            }
                        }
                    }
                }
            }
        }

        private void InitDataGrid()
        {
            // Applies the shared MjDataGrid normal style to the Excel preview grid, using
            // m_cfgGrid for its settings.
            this.dataGridExcel.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);
        }

        #endregion
    }
}
