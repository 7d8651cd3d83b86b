/*
 * Prepares the ledger report screen before first use. It fills the filter combo boxes, restores
 * saved option flags and form settings from the per-form configuration, and shows or hides
 * controls and grid columns according to database add-on flags, the license and the PC
 * configuration. Everything runs once, in order, inside InitControls, which returns false only
 * when the shared LoadedCommon step fails. The isChecked array and the m_ fields set here are
 * shared with the rest of the partial class, and the grid must be built by InitSpread before any
 * of its columns can be hidden or retyped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Docking;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;

using J3Main.Modules;
using J3Main.DbObject;
using MjLib;
using DevExpress.Xpf.Printing;
using System.Windows.Xps;
using ICSharpCode.SharpZipLib.Zip;
using System.Security.Cryptography;
using DevExpress.Xpf.Editors;
using System.IO.Compression;
using Newtonsoft.Json;
using J3Main.UserControls;

namespace J3Main
{
    public partial class CustomerLedgerReportUC : MdiChildCommon
    {
        bool InitControls()
        {
            // LoadedCommon runs first, and a false result aborts the whole setup. In that case no
            // combo, flag or grid column below is initialised.
            if (LoadedCommon(m_cfgForm) == false)
                return false;

            //사무소
            if (GVar.ConfigDB.AddonMarsaYn == true)
            {
                // With the AddonMarsaYn flag, storehouses are filtered by the form's own office
                // code m_iOcode. Otherwise the logged-in user's office is used. The project finder
                // further down follows the same rule.
                FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(
                    m_iOcode, ""),
                    FillComboBoxUtil.TopItemType.ALL, null);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(
                    GVar.LoginUser.OfficeCode, ""),
                    FillComboBoxUtil.TopItemType.ALL, null);
            }            

            //보세창고
            if (GVar.ConfigDB.AddonWms)
            {
                dck_Rack.Visibility = Visibility.Visible;
                // The rack list is filled first with -1 as its filter. The rack-case fill right
                // after reads cmbRack.SelectedValue, so the rack combo must already hold a
                // selection before the cast to int. Swapping the two fills would break it.
                FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(
                    -1, ""),
                    FillComboBoxUtil.TopItemType.ALL, null);

                dck_RackCase.Visibility = Visibility.Visible;
                FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData(
                    (int)cmbRack.SelectedValue, ""),
                    FillComboBoxUtil.TopItemType.ALL, null);
            }

            //사업장 분류
            FillComboBoxUtil.Fill(cmbCustomerCategory, CustomerCategoryTable.GetFillComboBoxData("customer_category"), null);
            FillComboBoxUtil.Fill(cmbCustomerCategory2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), null);
            FillComboBoxUtil.Fill(cmbCustomerCategory3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), null);

            // bool.Parse accepts only "True" or "False", in any letter case and with surrounding
            // white space. A stored value of any other text throws a FormatException and ends
            // InitControls. Each flag defaults to "False" when its key is missing.
            isChecked[0] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_일계생략", "False"));
            isChecked[1] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_월계생략", "False"));
            isChecked[2] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_업체계생략", "False"));
            isChecked[3] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_할인금액을입금액에포함", "False"));
            isChecked[4] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_건별잔액숨김", "False"));
            isChecked[5] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_거래번호별조회", "False"));
            isChecked[6] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_일별빈줄삽입", "False"));
            isChecked[7] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_거래처별빈줄삽입", "False"));
            isChecked[9] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_메일전송시비고숨김", "False"));
            isChecked[10] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_무거래업체숨김", "False"));
            isChecked[11] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_숨김업체포함", "False"));
            isChecked[12] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_명세표발행분조회", "False"));
            isChecked[13] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_계산서발행분조회", "False"));
            isChecked[14] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_인쇄시거래처명포함", "False"));
            isChecked[15] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_거래처약칭표시", "False"));
            isChecked[16] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_총합계생략", "False"));
            isChecked[17] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_흑백인쇄", "False"));
            isChecked[18] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_조회시마지막줄이동", "False"));
            // The combined key's stored value becomes the default for the three separate tax-total
            // keys. For example, if only the combined key is stored as "True", slots 23, 24 and 25
            // all become true. A separate key stored as "False" still overrides it for its own
            // slot.
            var strTaxChk = m_cfgForm.GetValue("매입_매출처원장_면세과세합계생략", "False");
            isChecked[23] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_면세합계생략", strTaxChk));
            isChecked[24] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_과세합계생략", strTaxChk));
            isChecked[25] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_영세합계생략", strTaxChk));
            isChecked[20] = bool.Parse(m_cfgForm.GetValue("매입_매출원장_입금액_붉은색", "False"));
            isChecked[21] = bool.Parse(m_cfgForm.GetValue("매입_매출원장_잔액있는경우나타남", "False"));
            isChecked[22] = bool.Parse(m_cfgForm.GetValue("매입_매출원장_일집계상품명등록일시표기", "False"));

            
            // The grid is initialised here, before the later SetColumnHidden and
            // SetColumnTypeNumber calls, which expect its columns to exist.
            InitSpread(dataGrid1);

            m_PrintTitle = m_cfgForm.GetValue("매입_매출처원장_인쇄제목", "");
            m_isMessageBoxHidden = Boolean.Parse(m_cfgForm.GetValue("매입_매출처원장_계산서작성일메세지생략", "False"));
            m_iBankBookType = int.Parse(m_cfgForm.GetValue("매입_매출처원장_계좌선택", "0"));
            m_sBankBookText = m_cfgForm.GetValue("매입_매출처원장_계좌번호", "");
            m_sPrintTelNum = m_cfgForm.GetValue("매입_매출처원장_인쇄전화번호", "");
            m_bNotPrintTel = Boolean.Parse(m_cfgForm.GetValue("매입_매출처원장_연락처인쇄안함", "False"));
            // This is the only flag in this block that defaults to "True" when its setting is
            // missing.
            m_bIncludeZero = Boolean.Parse(m_cfgForm.GetValue("매입_매출처원장_잔액0포함", "True"));
            m_bNotPrintOffice = Boolean.Parse(m_cfgForm.GetValue("매입_매출처원장_사업장인쇄안함", "False"));
            m_bShaerView = bool.Parse(m_cfgForm.GetValue("chkShareView", false.ToString()));
            
            if (GVar.ConfigDB.AddonProjectManage == true)
            {

                // The project checkbox is shown and restored only under the project add-on.
                // Otherwise it keeps whatever visibility and state the markup gives it.
                chkShowProject.Visibility = Visibility.Visible;
                chkShowProject.IsChecked = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_프로젝트별조회", "False"));
            }

            //매출원장 이메일 신양식 첨부
            m_bEmailNewReportYn = Boolean.Parse(m_cfgForm.GetValue("매입_매출처원장_이메일신양식", "False"));

            //집계구분
            List<KeyValuePair<int, string>> items2 = new List<KeyValuePair<int, string>>();
            items2.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str01157));
            items2.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str01615));
            items2.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str05509));
            items2.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str05511));
            cmbGroupBy.ItemsSource = items2;
            // The saved setting is a list position, not a key, but here each key equals its
            // position. A stored 2 therefore selects the item with key 2. A value outside 0 to 3
            // is not clamped.
            cmbGroupBy.SelectedIndex = int.Parse(m_cfgForm.GetValue("매출처원장_집계구분", "0"));

            //정렬구분
            List<KeyValuePair<int, string>> items3 = new List<KeyValuePair<int, string>>();
            items3.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05508));
            items3.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05512));
            items3.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str05479));
            cmbOrderBY.ItemsSource = items3;
            cmbOrderBY.SelectedIndex = int.Parse(m_cfgForm.GetValue("매출처원장_정렬구분", "0"));

            //정렬구분2
            List<KeyValuePair<int, string>> items4 = new List<KeyValuePair<int, string>>();
            items4.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00908));
            items4.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05479));
            items4.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str05094));
            items4.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str14087));
            cmbOrderBY2.ItemsSource = items4;
            cmbOrderBY2.SelectedIndex = int.Parse(m_cfgForm.GetValue("매출처원장_정렬구분2", "0"));

            //조회구분
            List<KeyValuePair<int, string>> items = new List<KeyValuePair<int, string>>();
            items.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05510));
            items.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str00049));
            items.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str05507));
            cmbType.ItemsSource = items;
            // The saved query type defaults to 1. Together with the check further down, position 1
            // ends up as the lowest selection in effect.
            cmbType.SelectedIndex = int.Parse(m_cfgForm.GetValue("매출처원장_조회구분", "1"));

            //과세면세구분
            if(GVar.Db.DbUser == "demo_user1" || GVar.Db.DbUser == "demo_user2")
            {
                // The tax/exempt filter list is built and restored only for two specific database
                // user names. For every other login its panel is collapsed and cmbProdVat gets no
                // items.
                List<KeyValuePair<int, string>> items5 = new List<KeyValuePair<int, string>>();
                items5.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05470));
                items5.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05472));
                items5.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str05462));
                items5.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str05463));
                cmbProdVat.ItemsSource = items5;
                cmbProdVat.SelectedIndex = int.Parse(m_cfgForm.GetValue("매출처원장_과면세구분", "0"));
            }
            else
            {
                pnlProdVat.Visibility = Visibility.Collapsed;
            }

            //거래처
            if (cmbType.SelectedIndex < 1)
            {
                // A saved or default query type below 1 is raised to 1. For example, a stored 0
                // becomes 1, and an index of -1 with no selection also becomes 1. Position 0 can
                // therefore never be the starting choice.
                cmbType.SelectedIndex = 1;
            }

            //일자
            dtpDate.ThisMonth();

            //거래처
            m_parm_cust = new CustomersFindWindow.Params("");
            // The customer finder inherits the form's buy/sell mode and allows several customers
            // to be picked. An office code is passed only under the AddonMarsaYn flag.
            m_parm_cust.BizMode = m_BizMode;
            m_parm_cust.IsAllowMultiSelect = true;
            if(GVar.ConfigDB.AddonMarsaYn == true)
            {
                m_parm_cust.Ocode = m_iOcode;
            }
            fbCustomersBuy.Parms = m_parm_cust;

            //프로젝트
            if (GVar.ConfigDB.AddonProjectManage == true)
            {
                //프로젝트
                m_parm = new ProjectFindWindow.Params("");
                if (GVar.ConfigDB.AddonMarsaYn == true)
                {
                    m_parm.Ocode = m_iOcode;
                }
                else
                {
                    m_parm.Ocode = GVar.LoginUser.OfficeCode;
                }
                m_parm.IsAllowMultiSelect = true;
                fbProject.Parms = m_parm;

                pnlFbProject.Visibility = Visibility.Visible;
            }
            else
            {
                pnlFbProject.Visibility = Visibility.Collapsed;
            }

            //상품
            if (Boolean.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true) //코파스상품검색창
            {
                // The product finder is chosen from PC-level settings. The first flag, when true,
                // wins outright. Otherwise the standard finder is used unless the second flag is
                // true, which selects the informal finder. All three variants allow multiple
                // selection and hide the multi-quantity view.
                ProductDalvazoFindWindow.Params parm = new ProductDalvazoFindWindow.Params("");
                parm.IsAllowMultiSelect = true;
                parm.IsMultiQtyView = false;
                fbProduct.Parms = parm;
            }
            else if (Boolean.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                ProductFindWindow.Params parm = new ProductFindWindow.Params("");
                parm.IsAllowMultiSelect = true;
                parm.IsMultiQtyView = false;
                fbProduct.Parms = parm;
            }
            else
            {
                ProductInformalFindWindow.Params parm = new ProductInformalFindWindow.Params("");
                parm.IsAllowMultiSelect = true;
                parm.IsMultiQtyView = false;
                fbProduct.Parms = parm;
            }

            //이메일제외
            if (GVar.ConfigDB.AddonWeblink == true)
            {
                chkCustEmail.Visibility = Visibility;

                // The email-exclusion checkbox state is restored only when the web-link add-on is
                // on.
                chkCustEmail.IsChecked = bool.Parse(m_cfgForm.GetValue("매출원장_이메일누락거래처제외", "False"));
            }

            //프로젝트 명
            if(GVar.ConfigDB.AddonProjectManage != true)
            {
                // Without the project add-on, the project address column stays out of the grid.
                dataGrid1.SetColumnHidden("address_project", true);
            }

            //담당자조회
            List<KeyValuePair<int, string>> itemsManager = new List<KeyValuePair<int, string>>();
            itemsManager.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00239));
            itemsManager.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str01728));
            itemsManager.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str02257));
            cmbCharge.ItemsSource = itemsManager;
            // The manager filter always starts at its first item and is not restored from the form
            // settings.
            cmbCharge.SelectedIndex = 0;

            //2차정렬조건생성여부
            if (bool.Parse(m_cfgForm.GetValue("매입_매출처원장_2차정렬조건추가", "False")) == true)
            {
                // This is evaluated once, using the sort choice restored above. The second sort
                // combo, its layout item and its label are shown only when the option is enabled
                // and the first sort is not position 2. Later changes to cmbOrderBY are not
                // handled here.
                if (cmbOrderBY.SelectedIndex == 2)
                {
                    cmbOrderBY2.Visibility = Visibility.Collapsed;
                    lmgOrderBY2.Visibility = Visibility.Collapsed;
                    lblOrderBY2.Visibility = Visibility.Collapsed;
                }
                else
                {
                    cmbOrderBY2.Visibility = Visibility.Visible;
                    lmgOrderBY2.Visibility = Visibility.Visible;
                    lblOrderBY2.Visibility = Visibility.Visible;
                }
            }
            else
            {
                cmbOrderBY2.Visibility = Visibility.Collapsed;
                lmgOrderBY2.Visibility = Visibility.Collapsed;
                lblOrderBY2.Visibility = Visibility.Collapsed;
            }



            //단가평균표시
            m_bIsPriceShowAvg = Boolean.Parse(m_cfgForm.GetValue("매입_매출처원장_단가평균표시", "False"));

            //인쇄입금줄바꿈
            m_bIsPrintDepositInfoLineBreak = Boolean.Parse(m_cfgForm.GetValue("매입_매출처원장_인쇄시_입금정보_줄바꿈", "False"));

            //잔액
            if (GVar.License.IsAcntLicensed == false)
            {
                // Without the accounting license, the acnt_stat column is hidden.
                dataGrid1.SetColumnHidden("acnt_stat", true);
            }

            //사업장명
            if (m_bUniqueYn && ((cmbGroupBy.SelectedIndex != 0)))
            {
                // The office-name column is hidden when m_bUniqueYn is set and the restored
                // grouping is anything but position 0.
                dataGrid1.SetColumnHidden("officename", true);
            }

            //환급액 표시여부
            dataGrid1.SetColumnHidden("taxRefund1", true);
            // Both refund columns start hidden. With the tax-refund add-on only taxRefund2 is
            // shown again, formatted with the configured amount decimals, and taxRefund1 stays
            // hidden in every case.
            dataGrid1.SetColumnHidden("taxRefund2", true);

            if (GVar.ConfigDB.AddonTaxRefund == true)
            {
                dataGrid1.SetColumnHidden("taxRefund2", false);
                dataGrid1.SetColumnTypeNumber("taxRefund2", GVar.ConfigDB.OptAmtDecNum);
            }

            //입금버튼 명칭 변경
            if (m_BizMode == BizMode.BUY)
            {
                // The captions of the two action buttons depend on whether the form runs in buy
                // mode or in the other mode.
                this.bbtnAddReceive.Content = Properties.Resources.Str01131;
                this.bbtnAddSale.Content = Properties.Resources.Str05528;
            }
            else
            {
                this.bbtnAddReceive.Content = Properties.Resources.Str01130;
                this.bbtnAddSale.Content = Properties.Resources.Str02247;
            }

            //총합계 이월잔액 생략
            m_bTotalBalanceView = bool.Parse(m_cfgForm.GetValue("매출처원장_총합계이월잔액생략", "False"));

            // True is reached only after every step above has completed without throwing.
            return true;
        }
    }
}
