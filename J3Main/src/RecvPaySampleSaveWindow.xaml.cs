/*
 * Collects how a receipt or payment is settled, together with a deal date, and on save copies the
 * chosen account code, name, fee and dates into its public properties before closing with a
 * positive dialog result; the caller reads those properties afterwards. The constructor picks the
 * background, title and authority key from the BizMode. Loading sets the deal date from the
 * database clock, fills the type combo, configures the card finder and syncs the visible groups.
 * The first render closes the window without input authority, and in sale mode picking a card
 * fills its fee and payment date.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using System.Data;
using MjLib;
using MjWpfControls;
using MjWpfForms;

using J3Main.Modules;
using J3Main.DbObject;
using J3Main.UserControls;

namespace J3Main
{
    /// <summary>
    /// RecvPaySampleSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class RecvPaySampleSaveWindow : Window
    {
        /// <summary>
        /// Per-form settings loaded by this type's name and handed to the shared load and closing
        /// routines.
        /// </summary>
        IConfigManager m_cfgForm;

        /// <summary>
        /// Type code set by Display_Setting: 0 cash, 1 credit card, 2 bank transfer, 5 for any
        /// unlisted combo value; choosing value 3 never stores 3.
        /// </summary>
        public int m_iDealType { get; set; }
        /// <summary>
        /// Code, display text and fee of the chosen card or bankbook, filled by btnSave_Click only
        /// for types 1 and 2; for other types they keep earlier values.
        /// </summary>
        public string m_sFCode { get; set; }
        public string m_sFText { get; set; }
        public Double m_dFFee { get; set; }
        /// <summary>
        /// m_dDealdate is set on every save, m_dExpiredate only for credit card, from the payment
        /// date picker.
        /// </summary>
        public DateTime m_dDealdate { get; set; }
        public DateTime m_dExpiredate { get; set; }

        BizMode m_BizMode;

        /// <summary>
        /// Key passed to the input-authority check in Window_ContentRendered.
        /// </summary>
        String m_Title_Name = string.Empty;

        public RecvPaySampleSaveWindow(BizMode _bizMode)
        {
            InitializeComponent();

            m_BizMode = _bizMode;
            // 폼 설정 정보
            m_cfgForm = GMod.GetUserConfig(GetType().Name);

            m_iDealType = 0;

            // 바탕 색상
            m_BizMode = _bizMode;

            // Only BUY gets the buy colours, title and key; every other mode is set up as SALE.
            if (m_BizMode == BizMode.BUY)
            {
                ControlsUtil.SetDocumentPanelBackground(basePnl, BizMode.BUY); // 붉은 색상으로
                this.m_Title_Name = "RecvPayManageUC_BUY";


                this.Title = Properties.Resources.Str08049;


            }
            else
            {
                ControlsUtil.SetDocumentPanelBackground(basePnl, BizMode.SALE);
                this.m_Title_Name = "RecvPayManageUC_SALE";

                this.Title = Properties.Resources.Str08048;

            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 폼 초기화
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            // 오늘날짜 표시
            this.SetToDay();

            // 결제구분 정하기
            FillComboBoxUtil.Fill(this.cmbDealType, RecvPayTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, null);

            // 신용카드 사용 여부.....(^0^/)
            CreditCardFindWindow.Params parms = new CreditCardFindWindow.Params("");
            // The card finder is limited to the logged-in user's office and the current mode, and
            // may add new cards.
            parms.Ocode = GVar.LoginUser.OfficeCode;
            parms.BizMode = m_BizMode;
            parms.IsAllowAddNew = true;
            this.fbCRCard.Parms = parms;
            // Runs after the combo is filled so the card and bank groups match the initial
            // selection.
            Display_Setting();

        }
        
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // 폼 종료 공통 처리
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only a bare F2 saves; with any modifier held the key passes through, and the
            // shortcut goes through the button's click handling.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true;
            }
        }


        /// <summary>
        /// Authority is checked once the window is first rendered; without input authority it
        /// closes.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 권한 체크: 입력권한이 없으면 창을 닫음
            if (GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.INPUT, false, true, true) == false)
            {
                this.Close();
                return;
            }

        }

        /// <summary>
        /// Sets a positive result without calling IsValid and without copying values into the
        /// public properties.
        /// </summary>
        private void btnApprove_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void SetToDay()
        {
            // Fallback kept, with its time part, when the query returns no table.
            DateTime dt = DateTime.Now;

            string sql = string.Empty;
            DataTable t = null;


            // CURDATE is evaluated on the database server, so the deal date follows the server's
            // date, not the workstation clock.
            sql = "SELECT CURDATE() as today";
            t = GVar.Db.GetDataTable(sql, true);
            if (t != null)
            {
                dt = (DateTime)t.Rows[0]["today"];
            }

            this.dtpDealdate.DateTime = dt;
        }


        private void cmbDealType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Display_Setting();
        }

        private void Display_Setting()
        {
            // Expects a selection whose value parses as an integer; a missing selection throws
            // here.
            switch(int.Parse(cmbDealType.SelectedValue.ToString())) 
            { 
                case 0: // 현금
                    m_iDealType = 0;
                    
                    grbCRCard.Visibility = System.Windows.Visibility.Collapsed;
                    grbBankbook.Visibility = System.Windows.Visibility.Collapsed;
                    break;

                case 1:// 신용 카드
                    m_iDealType = 1;

                    grbCRCard.Visibility = System.Windows.Visibility.Visible;
                    grbBankbook.Visibility = System.Windows.Visibility.Collapsed;
                    break;

                case 2: // 계좌이체
                    m_iDealType = 2;
                    
                    grbCRCard.Visibility = System.Windows.Visibility.Collapsed;
                    grbBankbook.Visibility = System.Windows.Visibility.Visible;
                    break;
                // This type is refused; resetting SelectedIndex to 0 raises SelectionChanged
                // again, which reruns this method for the first item, so m_iDealType and the
                // groups come from that item.
                case 3:
                    MessageBox.Show("어음은 선택할 수 없습니다.", "확인");
                    cmbDealType.SelectedIndex = 0;
                    break;

                // Any value outside 0 to 3 is treated as the credit type and stored as 5.
                default: // 외상
                    m_iDealType = 5;
                    
                    grbCRCard.Visibility = System.Windows.Visibility.Collapsed;
                    grbBankbook.Visibility = System.Windows.Visibility.Collapsed;
                    break;
            }
        }

        private void fbCRCard_AfterFind(object sender, bool succ)
        {
            // In BUY mode no lookup runs, so the fee box and pay-date picker keep their contents.
            if (m_BizMode == BizMode.SALE)
            {
                CRCard_Validate(fbCRCard.Code);
            }
        }

        private void CRCard_Validate(string _code)
        {
            string sql;
            double fee = 0.0;
            // An empty code is replaced so int.Parse below succeeds and the query stays well
            // formed.
            if (_code == "")
            {
                _code = "-1";
            }
            // 찾기
            sql =
                " SELECT a.fee, a.setday, CONCAT('(',a.fee,'%)') as fee_name, concat('(',a.setday,'일후)') as setday_name, ";
            sql += " date_add(sysdate(),interval a.setday day) as paydate FROM credit_card as a";
            // Parsing before concatenation puts only a number into the SQL text; a non-numeric
            // code throws FormatException.
            sql += " WHERE a.nidx = " + int.Parse(_code).ToString() + "";

            DataTable dt = GVar.Db.GetDataTable(sql, true);

            if (dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];

                fee = double.Parse(row["fee"].ToString());
                int setday = int.Parse(row["setday"].ToString());
                this.labPaydate.Content = row["setday_name"].ToString();
                this.txtChargeCard.Text = fee.ToString();
                this.dtpPaydate.EditValue = GMod.ConvertToDateTime(row["paydate"]);
            }
            else
            {
                // With no matching card, the label shows a fixed resource text, the fee resets to
                // 0 and the pay date is cleared.
                this.labPaydate.Content = Properties.Resources.Str03188;
                this.txtChargeCard.Text = "0";
                this.dtpPaydate.EditValue = null;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // 입력 체크
            if (IsValid() == false) return;
           
            // Only card and bank transfer set code, text and fee; cash and credit leave them
            // untouched.
            switch (int.Parse(cmbDealType.SelectedValue.ToString()))
            {
                case 1:
                    this.m_sFCode = this.fbCRCard.Code;
                    this.m_sFText = this.fbCRCard.Text;
                    this.m_dFFee = GMod.ConvertToDouble(this.txtChargeCard.Value.ToString());
                    // 지불일
                    this.m_dExpiredate = this.dtpPaydate.DateTime;
                    break;
                case 2:
                    this.m_sFCode = this.fbBankbook.Code;
                    this.m_sFText = this.fbBankbook.Text;
                    this.m_dFFee = GMod.ConvertToDouble(this.txtChargeBank.Value.ToString());
                    break;
            }
            // 거래일
            this.m_dDealdate = this.dtpDealdate.DateTime;
            this.DialogResult = true;


        }


        /// <summary>
        /// 입력 체크
        /// </summary>
        /// <returns>true:성공, flase:실패</returns>
        private bool IsValid()
        {
            // 마감날짜보다 이전 날짜 저장 방지
            if (DateTime.Compare(this.dtpDealdate.DateTime, GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MessageBox.Show(string.Format(Properties.Resources.Str05031, GVar.ConfigDB.LastClosingDate), Properties.Resources.Str01055); // 마감처리가 완료되었으므로 {0} 이후 날짜만 입력할 수 있습니다.
                this.dtpDealdate.Focus();
                return false;
            }

            // Card and bank transfer each need a selected code; other types need nothing more.
            switch (int.Parse(cmbDealType.SelectedValue.ToString()))
            {
                case 1:
                    // 신용카드 : 공백 체크
                    if (this.fbCRCard.Code == "")
                    {
                        MessageBox.Show(Properties.Resources.Str06195, Properties.Resources.Str04808); // 신용카드를 선택한 후 사용하시기바랍니다., 입력 확인
                        this.fbCRCard.Focus();
                        return false;
                    }
                    break;
                case 2:
                    // 계좌이체 : 공백 체크
                    if (this.fbBankbook.Code == "")
                    {
                        MessageBox.Show(Properties.Resources.Str06192, Properties.Resources.Str04808); // 통장을 선택한 후 사용하시기바랍니다., 입력 확인
                        this.fbBankbook.Focus();
                        return false;
                    }
                    break;
            }
            return true;
        }



    };
}
