/*
 * Edits and saves a seller's answer to one customer inquiry row for site type "1", "3" or "6",
 * using the matching market API module. The caller sets m_nRow and optionally CallerHandler before
 * the window loads. Window_Loaded sets the title and the controls for the site, then RefreshData
 * fills the question and answer boxes from the row. For site "6" it also fetches the earlier
 * answers into a grid. btnSave_Click sends the answer through the site's save method, writes the
 * result back into the same DataRow, reports it to CallerHandler and closes the dialog.
 * btnCorfirms_Click marks a site "6" non-product inquiry as confirmed without an answer.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Microsoft.Win32;
using MjWpfForms;
using System.Windows.Threading;
using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfForms.ZipCode;
using Newtonsoft.Json.Linq;

namespace J3Main
{
    /// <summary>
    /// OMclaimSavewindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OMClaimSaveWindow : Window
    {
        /// <summary>
        /// Per-window user settings fetched under this class's name. They are handed to the shared
        /// load and close helpers and hold the last reply-by account id for site "6".
        /// </summary>
        IConfigManager m_cfgForm;
        string m_sSiteType;
        int m_iSiteKey;
        string sThemeName = string.Empty;

        // 타입
        // 0 : 상품문의
        // 1 : 취소,반품,교환
        // 2 : CS문의(쿠팡 콜센터)
        int m_iType;

        /// <summary>
        /// Module singletons taken from each class's Instance property. Only the one matching
        /// m_sSiteType is used.
        /// </summary>
        ModNaverMarketApi m_modNaverApi;
        Mod11STMarketApi m_mod11stApi;
        ModCoupangWingMarketApi m_modCoupangApi;

        /// <summary>
        /// Earlier answers for site "6": dtAnswer1 for product inquiries (m_iType 0) and dtAnswer2
        /// for the other types. Each is disposed and replaced on every refresh.
        /// </summary>
        DataTable dtAnswer1;
        DataTable dtAnswer2;

        /// <summary>
        /// The inquiry row being answered. It must be set before the window loads, because
        /// RefreshData reads it. Save methods update this same row in place, so the caller sees the
        /// new answer without reloading.
        /// </summary>
        public DataRow m_nRow { get; set; }
        /// <summary>
        /// Optional callback, run only after a successful save, with the updated row and a save
        /// type code.
        /// </summary>
        public SaveWindowDelegate_OM CallerHandler { private get; set; }

        public OMClaimSaveWindow(string _sThemeName, string _sSiteType, int _iSiteKey, int _iType = 0)
        {
            // Site and type are stored but not acted on here; all control setup waits for
            // Window_Loaded.
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_sSiteType = _sSiteType;
            m_iSiteKey = _iSiteKey;
            m_iType = _iType;

            m_modNaverApi = ModNaverMarketApi.Instance;
            m_mod11stApi = Mod11STMarketApi.Instance;
            m_modCoupangApi = ModCoupangWingMarketApi.Instance;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load helper returns false, the window closes before any site setup or
            // data access.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { Close(); return; }

            // 화면 타이틀 변경
            switch (m_sSiteType)
            {
                case "1": Title = "스마트스토어 문의관리"; break;
                case "2": Title = "G마켓/옥션 문의관리"; break;
                case "3": Title = "11번가 문의관리"; break;
                case "4": Title = "인터파크 문의관리"; break;
                case "5": Title = "위메프 문의관리"; break;
                // Site "6" shows the earlier-answers group and the reply-by panel. Product
                // inquiries (type 0) use grid 1 and hide the confirm button. Types 1 and 2 use
                // grid 2 and show the confirm button.
                case "6":
                    Title = "쿠팡 문의관리";
                    gbAfterAnswer.Visibility = Visibility.Visible;
                    spCoupang.Visibility = Visibility.Visible;

                    if (m_iType == 0)
                    {
                        dataGrid_AfterAnswer1.Visibility = Visibility.Visible;
                        dataGrid_AfterAnswer2.Visibility = Visibility.Hidden;
                        btnCorfirms.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        dataGrid_AfterAnswer1.Visibility = Visibility.Hidden;
                        dataGrid_AfterAnswer2.Visibility = Visibility.Visible;
                        btnCorfirms.Visibility = Visibility.Visible;
                    }

                    // Pre-fills the reply-by account id that the site "6" save and confirm
                    // handlers store back under the same key after a successful call.
                    txtReplyBy.Text = m_cfgForm.GetValue("쿠팡_클레임관리_계정아이디", "");
                    break;
            }

            // RefreshData only has loaders for sites "1", "3" and "6". Any other site type returns
            // false and the window closes.
            if (!RefreshData())
            {
                Close();
                return;
            }

            txtAnswer.Focus();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier keys acts like clicking Save. Marking the event handled stops
            // the key from reaching the focused control.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);

                e.Handled = true;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {

        }

        private void chkNewAnswer_Click(object sender, RoutedEventArgs e)
        {
            // Checking the box clears the answer box so a new answer can be typed.
            if (chkNewAnswer.IsChecked == true)
            {
                txtAnswer.Text = "";
            }
            else
            {
                // Unchecking restores the stored answer from the column that matches the row
                // layout. Coupang answers are always typed fresh.
                if (m_sSiteType == "1")
                    txtAnswer.Text = m_nRow[m_iType == 0 ? "answer" : "answerContent"].ToString();
                else if (m_sSiteType == "3")
                    txtAnswer.Text = m_nRow["answerCont"].ToString();
                else
                    txtAnswer.Text = "";
            }
        }

        /// <summary>
        /// Dispatches to the per-site loader. It returns false for any site type without a case.
        /// </summary>
        private bool RefreshData()
        {
            bool bRes = false;

            switch (m_sSiteType)
            {
                case "1": bRes = RefreshData_Naver(); break;
                case "3": bRes = RefreshData_11st(); break;
                case "6": bRes = RefreshData_Coupang(); break;
            }

            return bRes;
        }

        /// <summary>
        /// The row's columns differ by type: type 0 rows carry question/answer, other rows carry
        /// inquiryContent/answerContent.
        /// </summary>
        private bool RefreshData_Naver()
        {
            if (m_iType == 0)
            {
                txtInquiry.Text = m_nRow["question"].ToString();
                txtAnswer.Text = m_nRow["answer"].ToString();
            }
            else
            {
                txtInquiry.Text = m_nRow["inquiryContent"].ToString();
                txtAnswer.Text = m_nRow["answerContent"].ToString();
            }

            return true;
        }

        private bool RefreshData_11st()
        {
            txtInquiry.Text = m_nRow["brdInfoCont"].ToString();
            txtAnswer.Text = m_nRow["answerCont"].ToString();

            return true;
        }

        /// <summary>
        /// Site "6" always starts with an empty answer box, because the earlier answers are listed
        /// in the grid rather than edited.
        /// </summary>
        private bool RefreshData_Coupang()
        {
            if (m_iType == 0)
            {
                txtInquiry.Text = m_nRow["content"].ToString();

                if (dtAnswer1 != null)
                {
                    dtAnswer1.Dispose();
                }

                // Fetches earlier comments for this product inquiry from the row's data. The group
                // box is hidden when none come back.
                dtAnswer1 = m_modCoupangApi.GetProductInquiryComments(m_nRow);
                this.dataGrid_AfterAnswer1.ItemsSource = dtAnswer1;

                if (dtAnswer1.Rows.Count == 0)
                {
                    gbAfterAnswer.Visibility = Visibility.Hidden;
                }

                txtAnswer.Text = "";
            }
            else
            {
                txtInquiry.Text = m_nRow["content"].ToString();

                if (dtAnswer2 != null)
                {
                    dtAnswer2.Dispose();
                }

                // For non-product inquiries, the fetched answers are rewritten in place below. Raw
                // status, reason and answer-type codes become display labels, for example
                // "answered" becomes "답변 완료". Any value without a case is left as it came.
                dtAnswer2 = m_modCoupangApi.GetCallCenterInquiryAnswers(m_nRow);

                #region 테이블 정보에 따른 표현 변경
                string sVal = string.Empty;
                for (int i = 0; i < dtAnswer2.Rows.Count; i++)
                {
                    sVal = dtAnswer2.Rows[i]["partnerTransferStatus"].ToString();
                    switch (sVal)
                    {
                        case "none": dtAnswer2.Rows[i]["partnerTransferStatus"] = "대상 아님"; break;
                        case "requestAnswer": dtAnswer2.Rows[i]["partnerTransferStatus"] = "답변 요청"; break;
                        case "answered": dtAnswer2.Rows[i]["partnerTransferStatus"] = "답변 완료"; break;
                    }

                    sVal = dtAnswer2.Rows[i]["partnerTransferCompleteReason"].ToString();
                    switch (sVal)
                    {
                        case "NONE": dtAnswer2.Rows[i]["partnerTransferCompleteReason"] = "없음"; break;
                        case "DISPUTE_PROCESS": dtAnswer2.Rows[i]["partnerTransferCompleteReason"] = "직권처리"; break;
                        case "DISPUTE_PROCESS_COMPLETE": dtAnswer2.Rows[i]["partnerTransferCompleteReason"] = "판매자확인"; break;
                        case "CANCEL": dtAnswer2.Rows[i]["partnerTransferCompleteReason"] = "이관취소"; break;
                    }

                    // answerType alone is trimmed before matching, so padded codes still map.
                    sVal = dtAnswer2.Rows[i]["answerType"].ToString().Trim();
                    switch (sVal)
                    {
                        case "csAgent": dtAnswer2.Rows[i]["answerType"] = "상담사"; break;
                        case "vendor": dtAnswer2.Rows[i]["answerType"] = "판매자"; break;
                    }
                }
                #endregion

                this.dataGrid_AfterAnswer2.ItemsSource = dtAnswer2;

                if (dtAnswer2.Rows.Count == 0)
                {
                    gbAfterAnswer.Visibility = Visibility.Hidden;
                }

                txtAnswer.Text = "";
            }

            return true;
        }

        /// <summary>
        /// iSaveType tells the caller which row layout was saved. For site "1" it is 0 or 1 by
        /// inquiry type; for every other site it is the site number.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            bool bRes = false;
            int iSaveType = 0;

            switch (m_sSiteType)
            {
                case "1":
                    if (m_iType == 0)
                    {
                        iSaveType = 0;
                        bRes = Save_Naver0();
                    }
                    else
                    {
                        iSaveType = 1;
                        bRes = Save_Naver1();
                    }
                    break;

                // Sites "2", "4" and "5" only set the code; no save call runs, so bRes stays
                // false.
                case "2": iSaveType = 2; break;
                case "3":
                    iSaveType = 3;
                    bRes = Save_11st();
                    break;
                case "4": iSaveType = 4; break;
                case "5": iSaveType = 5; break;

                case "6":
                    iSaveType = 6;

                    if (m_iType == 0)
                    {
                        bRes = Save_Coupang_Prod();
                    }
                    else
                    {
                        bRes = Save_Coupang_CallCenter();
                    }
                    break;
            }

            // 작업 결과 처리
            if (!bRes)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);

            // The callback runs before DialogResult is set, so the caller sees the updated row
            // while this dialog is still open.
            if (CallerHandler != null)
            {
                CallerHandler(m_nRow, iSaveType);
            }

            // Setting DialogResult closes a window shown with ShowDialog and returns true to the
            // caller.
            this.DialogResult = true;
        }

        private bool Save_Naver0()
        {
            // Answers a type 0 row by its questionId. Only on success are the local answer and
            // answered flag updated.
            bool bRes = m_modNaverApi.NaverCustomerInquiry_Answer0(GVar.Db, m_nRow["questionId"].ToString(), txtAnswer.Text, true, true, m_iSiteKey);
            if (bRes)
            {
                m_nRow["answer"] = txtAnswer.Text;
                m_nRow["answered"] = true;
                // AcceptChanges marks the edited row unchanged, so these local copies of the
                // server state don't show up as pending table edits.
                m_nRow.AcceptChanges();
            }

            return bRes;
        }

        private bool Save_Naver1()
        {
            bool bRes = false;

            bool bModify = false;
            string sResponseData = "";
            // The answered flag picks the path. An existing answer is edited by passing its
            // answerContentId; a new answer passes an empty id and reads the new id from the
            // response.
            if ((bool)m_nRow["answered"]) // 이전답변을 수정함!
            {
                bModify = true;
                bRes = m_modNaverApi.NaverCustomerInquiry_Answer1(GVar.Db,
                    m_nRow["inquiryNo"].ToString(), 
                    txtAnswer.Text, out sResponseData, 
                    m_nRow["answerContentId"].ToString(), 
                    true, true, m_iSiteKey);
            }
            else // 신규 답변
            {
                bRes = m_modNaverApi.NaverCustomerInquiry_Answer1(GVar.Db, m_nRow["inquiryNo"].ToString(), 
                    txtAnswer.Text, out sResponseData, "", true, true, m_iSiteKey);
            }

            if (bRes)
            {
                if (bModify)
                {
                    m_nRow["answerContent"] = txtAnswer.Text;
                    m_nRow["answered"] = true;
                    m_nRow.AcceptChanges();
                }
                else
                {
                    // A new answer's id is taken from data.answerContentId in the response JSON.
                    // The registration time is set to local now, because the response isn't read
                    // for a time.
                    if(sResponseData != "")
                    {
                        var jObj = JObject.Parse(sResponseData);
                        if (jObj.SelectToken("data") != null)
                        {
                            m_nRow["answerContentId"] = (string)jObj.SelectToken("data.answerContentId");
                            m_nRow["answerRegistrationDateTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        }
                    }

                    m_nRow["answerContent"] = txtAnswer.Text;
                    m_nRow["answered"] = true;
                    m_nRow.AcceptChanges();
                }
            }

            return bRes;
        }

        private bool Save_11st()
        {
            // Answers by the row's board info number and classification number.
            bool bRes = m_mod11stApi.ProductQnAUpdate_11st(GVar.Db, m_nRow["brdInfoNo"].ToString(),
                        m_nRow["brdInfoClfNo"].ToString(), txtAnswer.Text, true, true, m_iSiteKey);
            if (bRes)
            {
                // 답변 공통내용
                m_nRow["answerDt"] = DateTime.Now.ToString("yyyy/MM/dd");
                m_nRow["answerCont"] = this.txtAnswer.Text;
                m_nRow["answerYn"] = "답변완료";
                m_nRow.AcceptChanges();
            }

            return bRes;
        }

        /// <summary>
        /// Each validation failure throws into the catch below, which shows the message and returns
        /// false. The order is reply-by id, then inquiry id (0 counts as missing), then a non-empty
        /// answer.
        /// </summary>
        private bool Save_Coupang_Prod()
        {
            bool bRes = false;

            try
            {
                var sReplyBy = txtReplyBy.Text;
                if (sReplyBy.Length == 0)
                {
                    throw new Exception("쿠팡 윙 아이디를 넣어주세요.");
                }

                var lInquiryId = GMod.ConvertToLong(m_nRow["inquiryId"]);
                if (lInquiryId == 0)
                {
                    throw new Exception("문의ID를 찾을 수 없습니다.");
                }

                var sAnswer = txtAnswer.Text;
                if (sAnswer.Length == 0)
                {
                    throw new Exception("답변을 넣어주세요.");
                }

                bRes = m_modCoupangApi.AddProductInquiryReplice(GVar.Db, false, m_iSiteKey, lInquiryId, sAnswer, sReplyBy);
                if (bRes)
                {
                    // The reply-by id is saved to the config only after a successful call, so
                    // Window_Loaded pre-fills it next time.
                    m_cfgForm.SetValue("쿠팡_클레임관리_계정아이디", txtReplyBy.Text);

                    // Instead of refetching, the row's comment count is bumped by one. For
                    // example, commentCnt "2" becomes 3.
                    m_nRow["commentCnt"] = int.Parse(m_nRow["commentCnt"].ToString()) + 1;
                    m_nRow.AcceptChanges();
                }
            }
            catch(Exception ex)
            {
                MsgBox.ShowError(ex.Message, "");
            }

            return bRes;
        }

        private bool Save_Coupang_CallCenter()
        {
            bool bRes = false;

            try
            {
                var sReplyBy = txtReplyBy.Text;
                if (sReplyBy.Length == 0)
                {
                    throw new Exception("쿠팡 윙 아이디를 넣어주세요.");
                }

                var lInquiryId = GMod.ConvertToLong(m_nRow["inquiryId"]);
                if (lInquiryId == 0)
                {
                    throw new Exception("문의ID를 찾을 수 없습니다.");
                }

                var sAnswer = txtAnswer.Text;
                // Call-center answers must be 2 to 1000 characters long. For example, a
                // 1-character answer throws and nothing is sent.
                if (sAnswer.Length < 2 || sAnswer.Length > 1000)
                {
                    throw new Exception("답변길이를 2 ~ 1000 자 사이로 넣어주세요.");
                }

                // The new answer is attached to the last row of dtAnswer2 as its parent. If no
                // answers were loaded, the row lookup throws, and the catch shows that error.
                var lParentId = GMod.ConvertToLong(dtAnswer2.Rows[dtAnswer2.Rows.Count - 1]["answerId"]);
                if (lParentId == 0)
                {
                    throw new Exception("부모 이관글 ID를 찾을 수 없습니다.");
                }
                
                bRes = m_modCoupangApi.AddCallCenterInquiryAnswer(GVar.Db, false, m_iSiteKey, lInquiryId, sAnswer, sReplyBy, lParentId);
                if (bRes)
                {
                    m_cfgForm.SetValue("쿠팡_클레임관리_계정아이디", txtReplyBy.Text);

                    // Increments answerCnt the same way the product save increments commentCnt.
                    m_nRow["answerCnt"] = int.Parse(m_nRow["answerCnt"].ToString()) + 1;
                    m_nRow.AcceptChanges();
                }
            }
            catch (Exception ex)
            {
                MsgBox.ShowError(ex.Message, "");
            }

            return bRes;
        }

        /// <summary>
        /// Reachable only for site "6" with m_iType other than 0, the case in which Window_Loaded
        /// shows this button. It skips the answer and sends a confirm with the reply-by id.
        /// </summary>
        private void btnCorfirms_Click(object sender, RoutedEventArgs e)
        {
            if (MsgBox.ShowYesNo("정말 답변없이 문의확인 처리 할까요?", "쿠팡 문의확인", false) == MessageBoxResult.No)
            {
                return;
            }

            try
            {
                var sReplyBy = txtReplyBy.Text;
                if (sReplyBy.Length == 0)
                {
                    throw new Exception("쿠팡 윙 아이디를 넣어주세요.");
                }

                var lInquiryId = GMod.ConvertToLong(m_nRow["inquiryId"]);
                if (lInquiryId == 0)
                {
                    throw new Exception("문의ID를 찾을 수 없습니다.");
                }

                bool bRes = m_modCoupangApi.CallCenterInquiryConfirm(GVar.Db, false, m_iSiteKey, lInquiryId, sReplyBy);
                if (bRes)
                {
                    m_cfgForm.SetValue("쿠팡_클레임관리_계정아이디", txtReplyBy.Text);

                    // Unlike btnSave_Click, a successful confirm neither calls CallerHandler nor
                    // changes m_nRow. It only closes the dialog.
                    this.DialogResult = true;
                }
            }
            catch (Exception ex)
            {
                MsgBox.ShowError(ex.Message, "");
            }
        }
    }

    /// <summary>
    /// Callback signature that btnSave_Click invokes with the saved row and its iSaveType code.
    /// </summary>
    public delegate void SaveWindowDelegate_OM(DataRow row, int _iType = 0);
}
