/*
 * Lets the user see which add-on features are registered in the configuration database and
 * unregister one by entering its number. On load, a fixed catalog of AddonItem entries is built
 * and split into registered and unregistered lists by comparing each entry's config value with its
 * RegNum, and the two lists feed lstAddonOld and lstAddonNew. After rendering, a six-digit PC
 * number is derived from the drive serial by GetNumeric6Encoding and shown. Removal runs a chain
 * of checks, then feature-specific database cleanup, then clears the config key and closes the
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using MjLib;
using System.Data;
using J3Main.Modules;


namespace J3Main
{
    public partial class AddonRegisterWindow : Window
    {
        /// <summary>
        /// Counts wrong removal numbers for this window instance only, so reopening the window
        /// starts again at zero; btnRemove_Click closes the window when it reaches 5.
        /// </summary>
        int m_tryCount = 0;

        /// <summary>
        /// The full catalog, built once per window by InitControls; the other two lists hold
        /// references to the same AddonItem objects, so a change to an item's Text shows in both
        /// the catalog and its list.
        /// </summary>
        List<AddonItem> m_addonItemsAll = new List<AddonItem>();
        /// <summary>
        /// Unregistered, non-custom items; bound to lstAddonNew and filtered in place through
        /// IsHidden by btnFindNew_Click.
        /// </summary>
        List<AddonItem> m_addonItemsNew = new List<AddonItem>();
        /// <summary>
        /// Items whose config value matches their RegNum; bound to lstAddonOld and the only source
        /// for removal.
        /// </summary>
        List<AddonItem> m_addonItemsOld = new List<AddonItem>();

        public AddonRegisterWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// If the shared load routine reports failure, the window closes before any list is built,
        /// so nothing below runs.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (GMod.WindowLoadedCommon(this) == false)
            {
                Close();
                return;
            }

            InitControls();
        }

        /// <summary>
        /// Must run only once per window: each call appends the whole catalog again, which would
        /// duplicate every entry in both lists.
        /// </summary>
        private bool InitControls()
        {
            // Each entry pairs a display text, the config key read from ConfigDB and the number
            // that key must hold for the feature to count as registered.
            m_addonItemsAll.Add(new AddonItem() { Text = "세트관리", KeyName = "addon_세트관리", RegNum = "652852" });
            m_addonItemsAll.Add(new AddonItem() { Text = "박스관리(신)", KeyName = "addon_박스관리2", RegNum = "475813" });
            m_addonItemsAll.Add(new AddonItem() { Text = "포인트관리", KeyName = "addon_포인트관리", RegNum = "931745" });
            m_addonItemsAll.Add(new AddonItem() { Text = "프로젝트관리", KeyName = "addon_프로젝트관리", RegNum = "518981" });
            m_addonItemsAll.Add(new AddonItem() { Text = "거래처통합관리", KeyName = "addon_거래처통합관리", RegNum = "330524" });
            // This entry takes its display text from the resource file instead of a literal.
            m_addonItemsAll.Add(new AddonItem() { Text = Properties.Resources.Str00301, KeyName = "addon_자동발주", RegNum = "814787" });
            m_addonItemsAll.Add(new AddonItem() { Text = "POS매출거래처일괄변경", KeyName = "addon_POS매출거래처일괄변경", RegNum = "137912" });
            m_addonItemsAll.Add(new AddonItem() { Text = "할인 원단위 설정", KeyName = "addon_할인원단위설정", RegNum = "714733" });
            m_addonItemsAll.Add(new AddonItem() { Text = "매출/매입 1원 절사 설정", KeyName = "addon_매출1원절사설정", RegNum = "851749" });
            // Entries marked IsCustom are shown only when already registered; the loop below never
            // puts them in the unregistered list.
            m_addonItemsAll.Add(new AddonItem() { Text = "beldenex", KeyName = "addon_beldenex", RegNum = "138396", IsCustom = true });
            m_addonItemsAll.Add(new AddonItem() { Text = "사용자 로그", KeyName = "addon_사용자로그기록", RegNum = "214778" });
            m_addonItemsAll.Add(new AddonItem() { Text = "신용카드 자동정산", KeyName = "addon_신용카드자동정산", RegNum = "792849" });
            m_addonItemsAll.Add(new AddonItem() { Text = "PDA-R 전자서명", KeyName = "addon_PDA-R 전자서명", RegNum = "231857" });
            m_addonItemsAll.Add(new AddonItem() { Text = "생산관리(VALVOLIX)", KeyName = "addon_생산관리(VALVOLIX)", RegNum = "200622" });
            m_addonItemsAll.Add(new AddonItem() { Text = "쇼핑몰연동", KeyName = "addon_쇼핑몰연동", RegNum = "180514" });
            m_addonItemsAll.Add(new AddonItem() { Text = "가상계좌(CMS) 연동", KeyName = "addon_CMS연동", RegNum = "178896" });
            m_addonItemsAll.Add(new AddonItem() { Text = "WMS(사용안함)", KeyName = "addon_WMS", RegNum = "739749" });
            m_addonItemsAll.Add(new AddonItem() { Text = "축산물관리", KeyName = "addon_축산물관리", RegNum = "200623" });
            m_addonItemsAll.Add(new AddonItem() { Text = "오픈마켓Pro", KeyName = "addon_오픈마켓Pro", RegNum = "181205" });
            m_addonItemsAll.Add(new AddonItem() { Text = "오픈마켓Lite", KeyName = "addon_오픈마켓Lite", RegNum = "190227" });
            m_addonItemsAll.Add(new AddonItem() { Text = "solvolin", KeyName = "addon_solvolin", RegNum = "138497", IsCustom = true });
            m_addonItemsAll.Add(new AddonItem() { Text = "dorvator", KeyName = "addon_dorvator", RegNum = "138598", IsCustom = true });
            m_addonItemsAll.Add(new AddonItem() { Text = "볼박스 낱개처리", KeyName = "addon_볼박스관리", RegNum = "157535" });
            m_addonItemsAll.Add(new AddonItem() { Text = "국세청홈텍스연동", KeyName = "addon_국세청홈텍스연동", RegNum = "190424" });
            m_addonItemsAll.Add(new AddonItem() { Text = "총판관리옵션", KeyName = "addon_총판관리옵션", RegNum = "190426" });
            m_addonItemsAll.Add(new AddonItem() { Text = "제조관리옵션", KeyName = "addon_제조관리옵션", RegNum = "200611" });
            m_addonItemsAll.Add(new AddonItem() { Text = "CID(센트릭스)", KeyName = "addon_CID(센트릭스)", RegNum = "300200" });
            m_addonItemsAll.Add(new AddonItem() { Text = "무토주문개발", KeyName = "addon_무토주문개발", RegNum = "200413" });
            m_addonItemsAll.Add(new AddonItem() { Text = "푸드랩주문개발", KeyName = "addon_푸드랩주문개발", RegNum = "201527" });
            m_addonItemsAll.Add(new AddonItem() { Text = "현동주문개발", KeyName = "addon_현동주문개발", RegNum = "200702" });
            m_addonItemsAll.Add(new AddonItem() { Text = "고도몰5연동", KeyName = "addon_고도몰5연동", RegNum = "900429" });
            m_addonItemsAll.Add(new AddonItem() { Text = "매출세금계산서(임의)일괄발행", KeyName = "addon_매출세금계산서일괄", RegNum = "960707" });
            m_addonItemsAll.Add(new AddonItem() { Text = "고도몰5로젠택배", KeyName = "addon_고도몰5로젠택배", RegNum = "270611" });
            m_addonItemsAll.Add(new AddonItem() { Text = "출고확정기능", KeyName = "addon_출고확정기능", RegNum = "210215" });
            m_addonItemsAll.Add(new AddonItem() { Text = "시리얼관리", KeyName = "addon_시리얼관리", RegNum = "200911" });
            m_addonItemsAll.Add(new AddonItem() { Text = "원장다중메일", KeyName = "addon_원장다중메일", RegNum = "210112" });
            m_addonItemsAll.Add(new AddonItem() { Text = "매출배송관리", KeyName = "addon_매출배송", RegNum = "491753" });
            m_addonItemsAll.Add(new AddonItem() { Text = "유통기한관리", KeyName = "addon_유통기한관리", RegNum = "210531" });
            m_addonItemsAll.Add(new AddonItem() { Text = "유통기한관리2", KeyName = "addon_유통기한관리2", RegNum = "220512" });
            m_addonItemsAll.Add(new AddonItem() { Text = "묶음할인", KeyName = "addon_묶음할인", RegNum = "210504" });
            m_addonItemsAll.Add(new AddonItem() { Text = "카드지출내역조회", KeyName = "addon_카드매입내역조회", RegNum = "210614" });
            m_addonItemsAll.Add(new AddonItem() { Text = "카드매출내역조회", KeyName = "addon_카드입금내역조회", RegNum = "210615" });
            m_addonItemsAll.Add(new AddonItem() { Text = "박스단가", KeyName = "addon_박스단가", RegNum = "210825" });
            m_addonItemsAll.Add(new AddonItem() { Text = "카페24연동", KeyName = "addon_카페24연동", RegNum = "519021" });
            m_addonItemsAll.Add(new AddonItem() { Text = "지얼주문개발", KeyName = "addon_지얼주문개발", RegNum = "211018" });
            // This feature is offered only when GMod.IsRalnetiaOffice() returns true. Elsewhere an
            // enabled key for it is not listed.
            if (GMod.IsRalnetiaOffice()) m_addonItemsAll.Add(new AddonItem() { Text = "오프라인모드", KeyName = "addon_오프라인", RegNum = "211105" });
            m_addonItemsAll.Add(new AddonItem() { Text = "천3S주문검수", KeyName = "addon_천3S주문검수", RegNum = "785599" });
            m_addonItemsAll.Add(new AddonItem() { Text = "WMS관리", KeyName = "addon_WMS관리옵션", RegNum = "202201" });
            m_addonItemsAll.Add(new AddonItem() { Text = "향천주문개발", KeyName = "addon_향천주문개발", RegNum = "211004" });
            m_addonItemsAll.Add(new AddonItem() { Text = "거래처복사[개발중]", KeyName = "addon_거래처복사", RegNum = "220502" });
            m_addonItemsAll.Add(new AddonItem() { Text = "CJ택배연동", KeyName = "addon_CJ택배연동", RegNum = "220525" });
            m_addonItemsAll.Add(new AddonItem() { Text = "의료기기공급내역보고", KeyName = "addon_의료기기공급내역보고", RegNum = "510475" });
            m_addonItemsAll.Add(new AddonItem() { Text = "소비기한관리", KeyName = "addon_소비기한관리", RegNum = "202301" });
            m_addonItemsAll.Add(new AddonItem() { Text = "플레이오토연동", KeyName = "addon_플레이오토연동", RegNum = "230118" });
            m_addonItemsAll.Add(new AddonItem() { Text = "매출전표 반품일자변경", KeyName = "addon_반품일자변경", RegNum = "230119" });
            m_addonItemsAll.Add(new AddonItem() { Text = "온라인 주문 알림", KeyName = "addon_온라인주문알림", RegNum = "230221" });
            m_addonItemsAll.Add(new AddonItem() { Text = "천년오픈마켓(개발중)", KeyName = "addon_천년오픈마켓", RegNum = "230410" });
            m_addonItemsAll.Add(new AddonItem() { Text = "사업장 특별단가지정", KeyName = "addon_특별단가지정", RegNum = "230629" });
            m_addonItemsAll.Add(new AddonItem() { Text = "전표 행이동", KeyName = "addon_전표행이동", RegNum = "230921" });
            m_addonItemsAll.Add(new AddonItem() { Text = "gartador 주문개발", KeyName = "addon_gartador", RegNum = "240109" });
            m_addonItemsAll.Add(new AddonItem() { Text = "입출금전표 엑셀 가져오기", KeyName = "addon_입금엑셀가져오기", RegNum = "240110" });
            m_addonItemsAll.Add(new AddonItem() { Text = "수발주 상품별 배송관리", KeyName = "addon_수발주상품별배송관리", RegNum = "231215" });
            m_addonItemsAll.Add(new AddonItem() { Text = "CID(DCS)", KeyName = "addon_CID(DCS)", RegNum = "240105" });
            m_addonItemsAll.Add(new AddonItem() { Text = "매출자료 송장출력", KeyName = "addon_매출자료송장출력", RegNum = "240311" });
            m_addonItemsAll.Add(new AddonItem() { Text = "규격그룹관리", KeyName = "addon_규격그룹관리", RegNum = "241225" });
            m_addonItemsAll.Add(new AddonItem() { Text = "타이어뱅크연동", KeyName = "addon_타이어뱅크연동", RegNum = "250310" });
            m_addonItemsAll.Add(new AddonItem() { Text = "에코한마음연동", KeyName = "addon_에코한마음연동", RegNum = "250120" });
            m_addonItemsAll.Add(new AddonItem() { Text = "타사MES연동", KeyName = "addon_타사MES연동", RegNum = "250429" });
            m_addonItemsAll.Add(new AddonItem() { Text = "사업장별 거래처 잔액관리", KeyName = "addon_사업장별거래처잔액관리", RegNum = "250305" });
            m_addonItemsAll.Add(new AddonItem() { Text = "로트번호관리", KeyName = "addon_로트번호관리", RegNum = "250510" });
            m_addonItemsAll.Add(new AddonItem() { Text = "롯데택배연동", KeyName = "addon_롯데택배연동", RegNum = "250708" });
            m_addonItemsAll.Add(new AddonItem() { Text = "창고 그룹 관리", KeyName = "addon_창고그룹관리", RegNum = "250731" });
            m_addonItemsAll.Add(new AddonItem() { Text = "KICC텍스리펀", KeyName = "addon_TaxRefund", RegNum = "250723" });
            m_addonItemsAll.Add(new AddonItem() { Text = "모두싸인연동", KeyName = "addon_모두싸인", RegNum = "250922" });
            m_addonItemsAll.Add(new AddonItem() { Text = "벨벳쇼핑몰연동", KeyName = "addon_벨벳쇼핑몰연동", RegNum = "251222" });
            m_addonItemsAll.Add(new AddonItem() { Text = "국민은행 바로ERP", KeyName = "addon_국민바로erp연동", RegNum = "260727" });
            m_addonItemsAll.Add(new AddonItem() { Text = "한진택배연동", KeyName = "addon_한진택배연동", RegNum = "260318" });
            m_addonItemsAll.Add(new AddonItem() { Text = "계좌연동분할입출금관리", KeyName = "addon_계좌연동분할입출금관리", RegNum = "260515" });
            m_addonItemsAll.Add(new AddonItem() { Text = "OCR자료관리", KeyName = "addon_OCR", RegNum = "260706" });
            m_addonItemsAll.Add(new AddonItem() { Text = "부가세별도할인적용방식", KeyName = "addon_DC계산방법", RegNum = "582914" });
            m_addonItemsAll.Add(new AddonItem() { Text = "톡채널연동", KeyName = "addon_톡채널연동", RegNum = "261001" });
            m_addonItemsAll.Add(new AddonItem() { Text = "거래처상품별비고", KeyName = "addon_거래처상품별비고", RegNum = "261106" });



            // Classifies every catalog entry. A key holding exactly its RegNum means registered. A
            // missing key reads as empty and so counts as unregistered, as does any other value.
            foreach (AddonItem s in m_addonItemsAll)
            {
                if (GVar.ConfigDB.GetValue(s.KeyName, string.Empty) == s.RegNum)
                {
                    // Non-removable registered items get a suffix on their display text; because
                    // this mutates the shared item, the suffix appears wherever that item is
                    // shown.
                    if (s.IsRemoveable == false)
                        s.Text += " (등록해제 불가)";
                    m_addonItemsOld.Add(s);
                }
                else if (s.IsCustom == false)
                    m_addonItemsNew.Add(s);
            }

            // ItemsSource is a plain List, so later changes to the items reach the view only
            // through Items.Refresh.
            lstAddonNew.ItemsSource = m_addonItemsNew;
            // With no unregistered items, the register inputs are disabled instead of selecting a
            // row.
            if (lstAddonNew.Items.Count > 0)
                lstAddonNew.SelectedIndex = 0;
            else
            {
                txtRegisterNum.IsEnabled = false;
                btnSave.IsEnabled = false;
            }

            // Same handling for the registered list: with nothing to remove, the removal number
            // box and button are disabled.
            lstAddonOld.ItemsSource = m_addonItemsOld;
            if (lstAddonOld.Items.Count > 0)
                lstAddonOld.SelectedIndex = 0;
            else
            {
                txtRemoveNum.IsEnabled = false;
                btnRemove.IsEnabled = false;
            }

            return true;
        }

        /// <summary>
        /// The PC number is computed after rendering, so the window is already on screen while the
        /// drive serial is read.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // A serial that is blank or shorter than six characters is replaced by a random number
            // from 100000 to 999998, since Random.Next excludes its upper bound; such a number
            // differs on every opening.
            string strSerial = MyPC.GetDriveSerialNumber("");
            if (string.IsNullOrWhiteSpace(strSerial) || strSerial.Length < 6)
                strSerial = new Random().Next(100000, 999999).ToString();
            else
                strSerial = GetNumeric6Encoding(strSerial);

            txtPcNum.Text = strSerial;
        }

        /// <summary>
        /// Hashes the input with Crypto.GetMD5Hash and reduces the returned string to six digits
        /// through GetNumeric6Encoding.
        /// </summary>
        string GetMD5toNum(string sData)
        {
            string strMD5 = Crypto.GetMD5Hash(sData);
            return GetNumeric6Encoding(strMD5);
        }

        /// <summary>
        /// Turns a string into six digits by summing its character codes taken in six-digit chunks.
        /// </summary>
        string GetNumeric6Encoding(string sData)
        {
            int i, nLen = sData.Length;
            string strResult = string.Empty;
            // Each character becomes its ASCII code in decimal, two or three digits, with no
            // padding; characters outside ASCII encode as '?' (63). For example, "AB12" gives "65"
            // + "66" + "49" + "50" = "65664950".
            for (i = 0; i < nLen; i++)
            {
                byte[] value;
                value = System.Text.Encoding.ASCII.GetBytes(sData.Substring(i, 1));
                strResult += value[0].ToString();
            }

            int nSum = 0;
            // The digit string is cut into six-digit chunks, the last chunk taking whatever
            // remains, and the chunks are added. For "65664950" that is 656649 + 50 = 656699.
            // Chunks are cut without regard to character boundaries, and each is below 1,000,000.
            for (int k = 0; k < strResult.Length; k += 6)
            {
                if (k + 6 > strResult.Length)
                    nSum += int.Parse(strResult.Substring(k));
                else
                    nSum += int.Parse(strResult.Substring(k, 6));
            }
            string strNum = nSum.ToString();

            // Keeps the last six digits of the sum, so "656699" stays as it is. This needs a sum
            // of at least six digits; an empty input sums to 0 and Substring then throws
            // ArgumentOutOfRangeException. Input of three or more printable characters is long
            // enough, because the first chunk then starts with a nonzero code digit.
            return strNum.Substring(strNum.Length - 6);
        }
        /// <summary>
        /// Runs on every close, including the forced close after too many wrong removal numbers.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this);
        }


        /// <summary>
        /// Enter moves focus to the next control instead of being passed on to the text box.
        /// </summary>
        private void txtSecurityNum_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                txtSecurityNum.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                e.Handled = true;
            }
        }

        /// <summary>
        /// Enter in the registration number box acts as a click on btnSave.
        /// </summary>
        private void txtRegisterNum_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }
        /// <summary>
        /// Enter in the removal number box acts as a click on btnRemove, so it goes through the
        /// same checks.
        /// </summary>
        private void txtRemoveNum_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                ControlsUtil.PerformClick(btnRemove);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Focus is returned to the search box after the click, so the user can keep refining the
        /// search.
        /// </summary>
        private void txtFindNew_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                ControlsUtil.PerformClick(btnFindNew);
                txtFindNew.Focus();
                e.Handled = true;
            }
        }
        /// <summary>
        /// An empty search shows every unregistered item. Otherwise only items whose Text contains
        /// the search text stay visible; Contains is an ordinal, case-sensitive match.
        /// </summary>
        private void btnFindNew_Click(object sender, RoutedEventArgs e)
        {
            if (txtFindNew.Text == string.Empty)
            {
                foreach (var it in m_addonItemsNew)
                    it.IsHidden = false;
            }
            else
            {
                foreach (var it in m_addonItemsNew)
                    it.IsHidden = !it.Text.Contains(txtFindNew.Text);
            }

            // The list is re-read so that the changed IsHidden flags take effect in the view.
            lstAddonNew.Items.Refresh();
        }
        private void chkLimit_Click(object sender, RoutedEventArgs e)
        {
        }





        /// <summary>
        /// Checks run in a fixed order, and each failure shows a message and returns before
        /// anything is changed: selection, removability, still registered, number entered, number
        /// correct. Only then come feature-specific checks and cleanup.
        /// </summary>
        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            if (lstAddonOld.SelectedItem == null)
            {
                MessageBox.Show("먼저 리스트에서 기능을 선택해 주세요.");
                return;
            }

            AddonItem item = (AddonItem)lstAddonOld.SelectedItem;

            if (item.IsRemoveable == false)
            {
                MessageBox.Show("등록해제가 불가능한 기능입니다.");
                return;
            }

            // Re-reads the config value rather than trusting the list, so a key that no longer
            // holds RegNum is reported as already unregistered.
            string strRegNum = GVar.ConfigDB.GetValue(item.KeyName, string.Empty);
            if (strRegNum != item.RegNum)
            {
                MessageBox.Show("이미 등록해제 된 기능입니다.");
                return;
            }

            if (txtRemoveNum.Password == string.Empty)
            {
                MessageBox.Show("해제번호를 입력해주세요.");
                txtRemoveNum.Focus();
                return;
            }

            // The removal number is the same value as the item's RegNum. The fifth wrong entry
            // closes the window; earlier failures only refocus the box.
            if (txtRemoveNum.Password != item.RegNum)
            {
                MessageBox.Show("해제번호가 맞지 않습니다.");
                m_tryCount++;
                if (m_tryCount >= 5)
                {
                    Close();
                    return;
                }
                txtRemoveNum.Focus();
                return;
            }

            // The first switch only vets or confirms and may return. Cleanup waits for the second
            // switch, so no data is changed for a removal that is then refused.
            switch (item.KeyName)
            {
                case "addon_세트관리":
                    // Set management cannot be removed while the product_set table has any row.
                    if (GVar.Db.IsExistRow("product_set"))
                    {
                        MessageBox.Show("세트상품이 존재하기 때문에 해당 기능을 제거할 수 없습니다.\n먼저 등록된 세트상품을 모두 삭제해야 합니다.");
                        return;
                    }
                    break;
                case "addon_거래처통합관리":
                    // Only an explicit No aborts; any other answer lets the removal and the
                    // custshare reset below go ahead.
                    if (MsgBox.ShowYesNo("해당 옵션을 해제하려면 거래처 공유 설정을 모두 해제\r\n해야합니다.\r\n\r\n모두 해제 하시겠습니까?", "거래처공유삭제") == MessageBoxResult.No) return;
                    break;
            }

            switch (item.KeyName)
            {
                case "addon_세트관리":
                    break;
                case "addon_거래처통합관리":
                    // Resets sharing on every customer that has it set, as the confirmation above
                    // asked.
                    GVar.Db.ExecuteNonQuery(string.Format("UPDATE customers set custshare = 0 WHERE custshare <> 0"));
                    break;
            }


            // Writing an empty value makes the InitControls comparison fail from the next opening
            // on, so a non-custom item then appears as unregistered again.
            GVar.ConfigDB.SetValue(item.KeyName, string.Empty);

            MessageBox.Show("추가기능 해제가 완료되었습니다.\n프로그램을 다시 시작해 주세요.");

            // Setting DialogResult closes the window and returns true to the code that opened it;
            // WPF allows this only when the window was opened with ShowDialog.
            this.DialogResult = true;
        }
    }
}
