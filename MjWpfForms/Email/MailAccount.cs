// MjWpfForms.Email.MailAccount: the SMTP account of the e-mail settings (IConfigManager keys "SMTP",
// "PORT", "MAIL", "ID" and "PW", the password encrypted with the program's crypt key) and the
// sending through it; MailWindow: what the mail and fax windows share (the point-service account
// fields the callers hand on, held for the screen).
using System;
using System.IO;
using System.Windows;
using MjLib;
using MjLib.Email;

namespace MjWpfForms.Email
{
    public class MailWindow : Window
    {
        public long m_nCurPoint;
        public bool m_bFixedPoint;
        public string m_sExprieDate, m_sPtUserID, m_sPtUserName;
    }

    class MailAccount
    {
        readonly IConfigManager m_config;
        readonly string m_cryptKey;
        readonly int m_port;

        /// <param name="port">SMTP port (0: the settings' port)</param>
        public MailAccount(IConfigManager config, string cryptKey, int port)
        {
            m_config = config;
            m_cryptKey = cryptKey;
            m_port = port;
        }

        public bool IsSetUp
        {
            get { int p; return !string.IsNullOrEmpty(m_config.GetValue("SMTP", string.Empty)) && !string.IsNullOrEmpty(m_config.GetValue("MAIL", string.Empty)) && int.TryParse(m_config.GetValue("PORT", "587"), out p); }
        }

        /// <returns>sent (false: refused by the server, or a file or address that cannot be used)</returns>
        public bool Send(string fromName, string to, string cc, string title, string body, string file)
        {
            int port = m_port > 0 ? m_port : int.Parse(m_config.GetValue("PORT", "587"));
            try
            {
                return EmailUtil.SendMail(EmailUtil.CreateMsg(m_config.GetValue("MAIL", string.Empty), fromName, to, cc, string.Empty, string.Empty, title, body, false, new[] { file }),
                    EmailUtil.CreateSmtp(m_config.GetValue("SMTP", string.Empty), port, true, m_config.GetValue("ID", string.Empty), Crypto.DecryptAES128(m_config.GetValue("PW", string.Empty), m_cryptKey)));
            }
            catch (Exception ex) when (ex is FormatException || ex is IOException || ex is InvalidOperationException)
            {
                return false;
            }
        }
    }
}
