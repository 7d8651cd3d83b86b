/*
 * Edits the per-site Cafe24 order settings: several option checkboxes and one delivery-fee product
 * mapping stored in cafe24_prod_sync. On load the window runs the common load step, scopes the
 * product finder to the user's office and calls InitControls. InitControls fills the site combo,
 * resolves m_iCafe24_Key through SetCafeKey and then calls LoadSettings. Every setting name and
 * every mapping query embeds m_iCafe24_Key, so the key must be set before loading or saving.
 * Saving, by button or F2, runs only when IsChanged finds a difference between the loaded values
 * and the controls. Switching sites saves pending edits under the old key and then reloads for the
 * new one.
 */
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.DbObject;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// Option.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Cafe24OrderOptionWindow : Window
    {
        /// <summary>
        /// 옵션 도우미
        /// </summary>
        OptionWindowHelper m_helper;

        /// <summary>
        /// 폼 환경설정 매니저
        /// </summary>
        IConfigManager m_cfgForm;

        /// <summary>
        /// 그리드 환경설정 매니저
        /// </summary>
        IConfigManager m_cfgGrid;

        #region 그리드 2-Depth관련 코드
        /// <summary>
        /// Grid settings for the product-level grid, stored under the form ID plus "_OptionProd".
        /// </summary>
        IConfigManager m_cfgGrid_Prod;
        DataTable m_dtTable;
        DataTable m_dtTable_Prod;
        #endregion
        /// <summary>
        /// 입고처 테이블
        /// </summary>
        DataTable m_dt;

        /// <summary>
        /// 설정 변경 유무
        /// </summary>
        bool m_ChangeYn;

        /// <summary>
        /// 카페24 key
        /// </summary>
        public int m_iCafe24_Key;

        /// <summary>
        /// 폼 열릴 때 여부
        /// </summary>
        public bool m_bFirstLoad;

        /// <summary>
        /// Config
        /// </summary>
        CallaVel.DbObject.Options m_configDB;

        /// <summary>
        /// 생성자
        /// </summary>
        public Cafe24OrderOptionWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();

            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;
            // Both grid config IDs come from the form ID plus a suffix; a form ID "X" gives
            // "X_Option" and "X_OptionProd".
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Option");
            m_cfgGrid_Prod = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_OptionProd");
            m_ChangeYn = false;
            m_configDB = GVar.ConfigDB;
        }

        /// <summary>
        /// Snapshot of the saved delivery-fee product, which IsChanged compares against the finder;
        /// -1 with an empty name means no mapping.
        /// </summary>
        public int sRetPcode = -1;
        public string sRetPname = string.Empty;

        private int _lastIndex = -1;

        #region Windows의 Loaded 이벤트 처리
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes before any control is set up.
            if (!GMod.WindowLoadedCommon(
                    this, m_cfgForm))
            {
                Close();
                return;
            }

            // The delivery-fee product search is limited to the logged-in user's office code.
            ProductFindWindow.Params pf_params = new ProductFindWindow.Params("");
            pf_params.Ocode = GVar.LoginUser.OfficeCode;
            fbPcode_Delivery.Parms = pf_params;

            // 추가 서비스
            if (GVar.ConfigDB.AddonChltmdans)
            {
                //입금확인없는계좌입금
                dck_BankReceive.Visibility = Visibility.Visible;
            }

            // InitControls closes the window itself when no Cafe24 site is registered.
            InitControls();
        }
        #endregion

        #region 스프레드 초기화
        private void InitSpread()
        {
        }
        #endregion

        #region Windows의 Closing 이벤트 처리
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }
        #endregion

        #region Windows의 PreviewKeyDown 이벤트 처리: 단축키 관련 처리를 함
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                // F2 with no modifiers goes through the Save button, so it follows the same path
                // as a click.
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }
        #endregion

        #region 버튼 클릭 이벤트
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // With nothing changed, the user gets an information message and the dialog stays
            // open.
            if (!IsChanged())
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813);
                return;
            }

            if (!SaveSettings())
            {
                return;
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner);
            // Setting DialogResult to true closes the dialog and tells the caller that the save
            // succeeded.
            DialogResult = true;
        }
        #endregion

        #region 컨트롤들의 초기화
        /// <summary>
        /// 컨트롤들의 초기화
        /// </summary>
        private bool InitControls()
        {
            // The combo gets no top item, so a null SelectedValue after filling means no site is
            // registered.
            FillComboBoxUtil.Fill(cmbCafe24_Key, Cafe24KeyTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE);
            if(cmbCafe24_Key.SelectedValue == null)
            {
                MessageBox.Show("카페24 사이트에 사업장이 등록되지 않았습니다." + "\n\n" + "환경설정 [일반>1-9.기타>카페24관련설정]에서 등록하여 주십시오.", Properties.Resources.Str01055);
                Close();
                return false;
            }

            // Must run before LoadSettings, because the setting names and the mapping SQL use
            // m_iCafe24_Key.
            SetCafeKey();

            Cursor = Cursors.Wait;

            LoadSettings();

            Cursor = Cursors.Arrow;

            return true;
        }
        #endregion

        #region 설정 로드/저장
        /// <summary>
        /// 설정 파일 로드
        /// </summary>
        private void LoadSettings()
        {
            // 입금처리생략 옵션 얻기
            m_helper.LoadSettingCheckBox(chkReceiveSkip, string.Concat("카페24_입금처리생략_", m_iCafe24_Key), false);
            // The bank-transfer checkbox is read only under the add-on flag; IsChanged and
            // SaveSettings use the same guard.
            if(GVar.ConfigDB.AddonChltmdans)
            {
                m_helper.LoadSettingCheckBox(chkBankReceiveYn, string.Concat("카페24_계좌이체무조건입금_", m_iCafe24_Key), false);
            }
            
            // A null table returns early, which skips loading the lock and remarks checkboxes.
            m_dt = GetCafe24DeliveryItem();
            if (m_dt == null)
            {
                return;
            }

            // 값이 있을 경우
            if (m_dt.Rows.Count > 0)
            {
                // Column 0 holds the product code and column 1 the product name; Tag keeps the
                // code as a string.
                fbPcode_Delivery.SetTextCode(m_dt.Rows[0][0].ToString(), m_dt.Rows[0][1].ToString());
                fbPcode_Delivery.Tag = m_dt.Rows[0][0].ToString();

                // Only codes above 1 update the snapshot; a code of 1 or less leaves the earlier
                // sRetPcode and sRetPname in place.
                if (GMod.ConvertToInt(m_dt.Rows[0][0].ToString()) > 1)
                {
                    sRetPcode = GMod.ConvertToInt(m_dt.Rows[0][0].ToString());
                    sRetPname = m_dt.Rows[0][1].ToString();
                }
            }
            else
            {
                // With no mapping row, the finder is cleared and the snapshot is reset to its
                // no-mapping values.
                fbPcode_Delivery.SetTextCode(string.Empty, string.Empty);
                fbPcode_Delivery.Tag = null;
                sRetPcode = -1;
                sRetPname = string.Empty;
            }

            // 뒷부분 활성여부를 결정
            m_helper.LoadSettingCheckBox(chkSetLock, string.Concat("카페24_설정잠금_", m_iCafe24_Key), false);
            // A locked site disables grbEtc; chkSetLock_Click keeps this in step when the user
            // clicks the box.
            if (chkSetLock.IsChecked == true) grbEtc.IsEnabled = false;

            //비고 반영
            m_helper.LoadSettingCheckBox(chkRemarks, string.Concat("카페24_주문매출처리시비고입력_", m_iCafe24_Key), true);
        }

        /// <summary>
        /// 값이 변경됐는지 여부
        /// </summary>
        private bool IsChanged()
        {
            // Every successful mapping write sets m_ChangeYn, and nothing clears it, so after the
            // first such write this method always returns true for this window.
            if (m_ChangeYn)
            {
                return true;
            }
            
            // 입금처리생략 변경
            if ((bool)chkReceiveSkip.Tag != chkReceiveSkip.IsChecked)
            {
                return true;
            }

            // 추가 서비스
            if (GVar.ConfigDB.AddonChltmdans)
            {
                if ((bool)chkBankReceiveYn.Tag != chkBankReceiveYn.IsChecked)
                {
                    return true;
                }
            }

            // 배송비 매핑 잠금
            if (sRetPcode == -1 && fbPcode_Delivery.Code != string.Empty)
            {
                return true;
            }
            if (sRetPcode != -1 && fbPcode_Delivery.Code == string.Empty)
            {
                return true;
            }
            if (sRetPname != fbPcode_Delivery.Text)
            {
                return true;
            }
            if (fbPcode_Delivery.Tag != null && fbPcode_Delivery.Tag.ToString() != sRetPcode.ToString())
            {
                return true;
            }

            // 설정 잠금 변경
            if ((bool)chkSetLock.Tag != chkSetLock.IsChecked)
            {
                return true;
            }

            //비고 입력
            if ((bool)chkRemarks.Tag != chkRemarks.IsChecked)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 유효성 검사
        /// </summary>
        private bool IsValid()
        {
            // Always true, so SaveSettings never stops at this check.
            return true;
        }

        /// <summary>
        /// 설정 파일 저장
        /// </summary>
        private bool SaveSettings()
        {
            if (!IsValid())
            {
                return false;
            }
            
            // 입금처리생략 옵션 저장
            m_helper.SaveSettingCheckBox(chkReceiveSkip, string.Concat("카페24_입금처리생략_", m_iCafe24_Key));
            // 추가 서비스
            if (GVar.ConfigDB.AddonChltmdans)
            {
                //무조건입금
                m_helper.SaveSettingCheckBox(chkBankReceiveYn, string.Concat("카페24_계좌이체무조건입금_", m_iCafe24_Key));
            }

            // 뒷부분 활성여부를 저장
            m_helper.SaveSettingCheckBox(chkSetLock, string.Concat("카페24_설정잠금_", m_iCafe24_Key));

            // 비고 반영
            m_helper.SaveSettingCheckBox(chkRemarks, string.Concat("카페24_주문매출처리시비고입력_", m_iCafe24_Key));

            // A non-empty code updates the row if the last LoadSettings found one and inserts
            // otherwise; an empty code deletes the mapping. m_dt is not queried again here.
            if (fbPcode_Delivery.Code != string.Empty)
            {
                if (m_dt.Rows.Count > 0)
                {
                    UpdateMapping();
                }
                else
                {
                    InsertMapping();
                }
            }
            else
            {
                DeleteMapping();
            }

            // The snapshot is refreshed with the same rule as LoadSettings, so codes of 1 or less
            // reset it to -1 and an empty name.
            if (GMod.ConvertToInt(fbPcode_Delivery.Code) > 1)
            {
                sRetPcode = GMod.ConvertToInt(fbPcode_Delivery.Code);
                sRetPname = fbPcode_Delivery.Text;
            }
            else
            {
                sRetPcode = -1;
                sRetPname = "";
            }

            // Returns true whatever the mapping insert, update or delete returned.
            return true;
        }
        #endregion

        #region 입금처리생략 안내
        /// <summary>
        /// 입금처리생략
        /// </summary>
        private void btnReceiveSkip_Click(object sender, RoutedEventArgs e)
        {
            // Opens the guide page that explains the skip-deposit option.
            Process.Start(@"http://guide.example/manage/guide_view.php?code=80");
        }
        #endregion

        #region 배송비 매핑
        /// <summary>
        /// 배송비 상품 변경시
        /// </summary>
        private void fbPcode_Delivery_AfterFind(object sender, bool succ)
        {
            // Empty finder text also clears the code, so SaveSettings and IsChanged see no
            // mapping.
            if (fbPcode_Delivery.Text == "")
            {
                fbPcode_Delivery.SetTextCode("", "");
                return;
            }

            // The Tag gets the current snapshot code, not the code just found.
            fbPcode_Delivery.Tag = sRetPcode;
        }

        /// <summary>
        /// 배송비 매핑 데이터 불러오기
        /// </summary>
        /// <returns></returns>
        private DataTable GetCafe24DeliveryItem()
        {
            string sql = string.Empty;

            sql = @"SELECT a.pcode, b.name ";
            sql += @" FROM cafe24_prod_sync as a ";
            sql += @" INNER JOIN product_m as b on a.pcode=b.code ";
            // A mapping row is found by prodname and optionname both equal to '배송비매핑_' plus the
            // site key; key 3 gives '배송비매핑_3'. The join to product_m supplies the product name.
            sql += @" WHERE a.prodname = '배송비매핑_" + m_iCafe24_Key.ToString() + @"'";
            sql += @" AND a.optionname = '배송비매핑_" + m_iCafe24_Key.ToString() + @"'";

            return GVar.Db.GetDataTable(sql);
        }

        /// <summary>
        /// 배송비 매핑
        /// </summary>
        private bool InsertMapping()
        {
            string sql = string.Empty;

            sql = @"INSERT INTO `cafe24_prod_sync` (`pcode`, `prodname`, `optionname`) VALUES";
            sql += @" (";
            sql += GMod.ConvertToInt(fbPcode_Delivery.Code).ToString();
            sql += @" , '배송비매핑_" + m_iCafe24_Key.ToString() + @"'";
            sql += @" , '배송비매핑_" + m_iCafe24_Key.ToString() + @"'";
            sql += @" )";

            // An insert fails only when no row is affected, while update and delete fail only on a
            // negative result, so zero affected rows still counts as success there.
            if (GVar.Db.ExecuteNonQuery(sql) <= 0) return false;
            // Marks the window as changed so that later IsChanged calls report true.
            m_ChangeYn = true;
            return true;
        }

        /// <summary>
        /// 배송비 매핑 수정
        /// </summary>
        private bool UpdateMapping()
        {
            var sql = string.Empty;
            sql = "UPDATE cafe24_prod_sync ";
            sql += @" SET pcode = " + GMod.ConvertToInt(fbPcode_Delivery.Code).ToString();
            sql += @" WHERE prodname = '배송비매핑_" + m_iCafe24_Key.ToString() + @"'";
            sql += @"   AND optionname = '배송비매핑_" + m_iCafe24_Key.ToString() + @"'";
            if (GVar.Db.ExecuteNonQuerySilent(sql) < 0) return false;
            m_ChangeYn = true;
            return true;
        }

        /// <summary>
        /// 배송비 매핑 삭제
        /// </summary>
        private bool DeleteMapping()
        {
            var sql = string.Empty;
            sql = @"";
            sql += @"DELETE FROM cafe24_prod_sync";
            sql += @" WHERE prodname = '배송비매핑_" + m_iCafe24_Key.ToString() + @"'";
            sql += @"   AND optionname = '배송비매핑_" + m_iCafe24_Key.ToString() + @"'";
            if (GVar.Db.ExecuteNonQuerySilent(sql) < 0) return false;
            m_ChangeYn = true;
            return true;
        }

        private void chkSetLock_Click(object sender, RoutedEventArgs e)
        {
            // Mirrors the checkbox into grbEtc; checked disables the group and unchecked enables
            // it.
            if (chkSetLock.IsChecked == true)
            {
                grbEtc.IsEnabled = false;
                return;
            }

            grbEtc.IsEnabled = true;
        }
        #endregion

        /// <summary>
        /// 결제수단 매핑 버튼
        /// </summary>
        private void btnPayMethod_Click(object sender, RoutedEventArgs e)
        {
            // The payment-method mapping dialog uses this window's form config and current site
            // key, and is owned by this window's owner.
            Cafe24PayMethodWindow dialog = new Cafe24PayMethodWindow(m_cfgForm);
            dialog.Owner = Owner;
            dialog.m_iCafe24_Key = m_iCafe24_Key;

            dialog.ShowDialog();
        }

        /// <summary>
        /// 사업장 변경시
        /// </summary>
        private void cmbCafe24_Key_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores selection events that remove no item, such as the first selection after the
            // combo is filled.
            if (e.RemovedItems.Count == 0) return;

            /// 처음 Load 시 이벤트 타지않게
            if (m_bFirstLoad == true) return;
            //미저장시
            if (IsChanged()) SaveSettings();
            SetCafeKey();
            LoadSettings();
        }

        /// <summary>
        /// Cafe24_Key 검색
        /// </summary>
        private void SetCafeKey()
        {
            string key = string.Empty;

            if (cmbCafe24_Key.SelectedValue == null)
            {
                m_iCafe24_Key = -1;
                return;
            }

            // Checks that the selected code exists in cafe24_key; the code is passed through
            // GMod.ConvertToInt before it is put into the SQL.
            string sql = @"SELECT a.code";
            sql += @" FROM cafe24_key AS a WHERE a.code = " + GMod.ConvertToInt(cmbCafe24_Key.SelectedValue.ToString()).ToString();

            key = GVar.Db.ExecuteScalar(sql);
            // An empty scalar result leaves m_iCafe24_Key at its earlier value.
            if (key != "") m_iCafe24_Key = int.Parse(key);
        }
    }
}
