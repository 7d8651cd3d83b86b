/*
 * Sends one test email with the SMTP host, port, sender address and credentials passed to the
 * constructor, to a recipient the user types. Port 465 sends through EmailUtil.CreateCDOClient;
 * every other port builds a System.Net.Mail.SmtpClient with CreateSmtp and sends a message from
 * CreateMsg through SendMail. Either way a floating message reports success or failure, exceptions
 * are shown in an error box, and only a successful send sets DialogResult to true and closes the
 * dialog.
 */
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using MjLib;
using MjLib.Email;
using MjWpfForms;
using System;

namespace J3Main {
    public partial class SendEmailTestWindow : Window {
        public readonly string CRYPT_KEY;

        /// <summary>
        /// Connection settings are stored by the constructor and read only in btnSave_Click.
        /// </summary>
        private string m_sSMTP = string.Empty;
        private int  m_iPORT = 0;
        private string m_sMailAddr = string.Empty;
        private string m_sMailID = string.Empty;
        private string m_sMailPw = string.Empty;

        public SendEmailTestWindow(string _SMTP, int _iPORT, string _sMail, string _sID, string _sPW) {
            InitializeComponent();
            
            this.m_sSMTP = _SMTP;
            this.m_iPORT = _iPORT;
            this.m_sMailAddr = _sMail;
            this.m_sMailID = _sID;
            this.m_sMailPw = _sPW;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            this.InitControls();
        }

        private void InitControls() {
            Title += " : " + this.GetType().Name;
            txtToAddr.Text = string.Empty;
        }
        
        private void Window_Closing(object sender, CancelEventArgs e) { }

        private void btnCancel_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e) {
            bool bRtn = false;
            // An empty recipient stops with a warning before anything is sent.
            if (txtToAddr.Text == string.Empty ) {
                MsgBox.ShowExclamation("받는 사람은 메일은 공백일 수 없습니다.", "");
                return;
            }
            try {

                // The wait cursor is reset to Arrow on every path below, including the error
                // paths.
                this.Cursor = Cursors.Wait;
                string sTitle = "테스트 메일입니다.";
                // The send time goes into the body so that separate test messages can be told
                // apart.
                string sBody = string.Format("[본 메일은 테스트입니다. 보낸시각: {0}]", DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"));

                string[] sFilePath = new string[1];        // 파일첨부일 경우 파일명 (배열로 선언)

                // 포트번호 465일 경우 기존 방식대로 처리
                if (m_iPORT == 465) {
                    // The inner catch handles errors from the 465 path itself, so they are
                    // reported here and not by the outer catch.
                    try {
                        bRtn = EmailUtil.CreateCDOClient(m_sSMTP, m_iPORT, true, m_sMailID, m_sMailPw, m_sMailAddr, txtToAddr.Text, "", sBody, sTitle, sFilePath, "");

                        FloatMsg.Show(bRtn == true ? "메일 전송이 성공하였습니다." : "메일 전송이 실패하였습니다.", this);
                        this.Cursor = Cursors.Arrow;
                    } catch (Exception ex) {
                        this.Cursor = Cursors.Arrow;
                        MsgBox.ShowError(ex.Message);
                    }
                } else {
                    System.Net.Mail.SmtpClient sClient = EmailUtil.CreateSmtp(m_sSMTP, m_iPORT, true, m_sMailID, m_sMailPw);

                    // If no client was created, the method returns early and the dialog stays
                    // open.
                    if (sClient == null) {
                        this.Cursor = Cursors.Arrow;
                        MsgBox.ShowError("SMTP 객체가 생성되지 않았습니다.");
                        return;
                    }

                    bRtn = EmailUtil.SendMail(EmailUtil.CreateMsg(m_sMailAddr, "", txtToAddr.Text, "", "", "", sTitle, sBody, false, sFilePath), sClient);

                    FloatMsg.Show(bRtn == true ? "메일 전송이 성공하였습니다.": "메일 전송이 실패하였습니다.", this);
                    this.Cursor = Cursors.Arrow;
                }
            }
            catch (Exception ex) {
                this.Cursor = Cursors.Arrow;
                MsgBox.ShowError(ex.Message);
            }

            // A failed send leaves the dialog open so the settings can be tried again.
            if (bRtn) {
                DialogResult = true;
                this.Close();
            }
        }
    }
}
