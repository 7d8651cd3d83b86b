// MjLib.Email.EmailUtil: sends mail through an SMTP server: System.Net.Mail for the usual ports,
// and Windows' CDO for port 465 (implicit SSL, which System.Net.Mail does not speak).
using System;
using System.Linq;
using System.Net;
using System.Net.Mail;
using MjLib.Email.Properties;

namespace MjLib.Email
{
	public static class EmailUtil
	{
		static string[] Addresses(string _list)
		{
			// A null list gives an empty array, and "a; ,b" gives the two entries a and b, because
			// blank pieces are dropped both by the split and after trimming.
			return (_list ?? string.Empty).Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(a => a.Trim()).Where(a => a.Length > 0).ToArray();
		}

		/// <returns>SMTP 클라이언트 (서버가 없으면 null)</returns>
		public static SmtpClient CreateSmtp(string _host, int _port, bool _isSsl, string _userId, string _passwd)
		{
			// Callers get null when no host is given and must check for it before handing the
			// client to SendMail.
			if (string.IsNullOrWhiteSpace(_host))
				return null;
			SmtpClient client = new SmtpClient(_host, _port);
			client.EnableSsl = _isSsl;
			client.DeliveryMethod = SmtpDeliveryMethod.Network;
			// The order matters because setting UseDefaultCredentials replaces Credentials, so the
			// NetworkCredential is assigned after it.
			client.UseDefaultCredentials = false;
			client.Credentials = new NetworkCredential(_userId, _passwd);
			return client;
		}

		/// <param name="_to">받는 사람 (; 또는 , 로 여럿)</param>
		/// <param name="_files">첨부 파일 (빈 칸은 건너뜀)</param>
		public static MailMessage CreateMsg(string _from, string _fromName, string _to, string _cc, string _bcc, string _replyTo,
			string _subject, string _body, bool _isHtml, string[] _files)
		{
			MailMessage msg = new MailMessage();
			// The display name is used only when one is given, and MailAddress throws
			// FormatException for an empty or malformed sender.
			msg.From = string.IsNullOrEmpty(_fromName) ? new MailAddress(_from) : new MailAddress(_from, _fromName);
			// All four lists pass through Addresses, so a null or empty list adds nothing, while a
			// malformed entry throws from Add.
			foreach (string a in Addresses(_to)) msg.To.Add(a);
			foreach (string a in Addresses(_cc)) msg.CC.Add(a);
			foreach (string a in Addresses(_bcc)) msg.Bcc.Add(a);
			foreach (string a in Addresses(_replyTo)) msg.ReplyToList.Add(a);
			msg.Subject = _subject;
			msg.Body = _body;
			msg.IsBodyHtml = _isHtml;
			// Blank paths are skipped. Attachment opens the named file when it is created, so a
			// missing file throws here, and the file stays open until the message is disposed in
			// SendMail.
			foreach (string file in (_files ?? new string[0]).Where(f => !string.IsNullOrEmpty(f)))
				msg.Attachments.Add(new Attachment(file));
			return msg;
		}

		/// <returns>보냈는지 (서버가 거부하면 false)</returns>
		public static bool SendMail(MailMessage _msg, SmtpClient _client)
		{
			// The message is disposed on every path, which releases the attachment files, so it
			// cannot be sent again afterwards.
			using (_msg)
			{
				try
				{
					_client.Send(_msg);
					return true;
				}
				catch (SmtpException)
				{
					// Only SmtpException becomes false; any other exception still propagates after
					// the message is disposed.
					return false;
				}
			}
		}

		/// <summary>Sends one mail through CDO.Message (Windows), which also serves port 465.</summary>
		/// <returns>보냈는지</returns>
		public static bool CreateCDOClient(string _host, int _port, bool _isSsl, string _userId, string _passwd, string _from, string _to,
			string _cc, string _body, string _subject, string[] _files, string _bcc)
		{
			Type cdo = Type.GetTypeFromProgID("CDO.Message");
			// The ProgID lookup returns null where CDO is not registered, and this is turned into
			// an exception rather than a false result.
			if (cdo == null)
				throw new InvalidOperationException(Resources.MSG_CDO_NOT_FOUND);
			const string CFG = "http://schemas.microsoft.com/cdo/configuration/";
			dynamic msg = Activator.CreateInstance(cdo);
			dynamic fields = msg.Configuration.Fields;
			fields[CFG + "sendusing"].Value = 2;
			fields[CFG + "smtpserver"].Value = _host;
			fields[CFG + "smtpserverport"].Value = _port;
			fields[CFG + "smtpusessl"].Value = _isSsl;
			fields[CFG + "smtpauthenticate"].Value = 1;
			fields[CFG + "sendusername"].Value = _userId;
			fields[CFG + "sendpassword"].Value = _passwd;
			// The configuration fields take effect only after Update, so all of them are set
			// before it and before Send.
			fields.Update();
			msg.From = _from;
			// CDO takes each recipient list as one ';'-joined string, and an empty list becomes an
			// empty string.
			msg.To = string.Join(";", Addresses(_to));
			msg.CC = string.Join(";", Addresses(_cc));
			msg.BCC = string.Join(";", Addresses(_bcc));
			msg.Subject = _subject;
			// The body is always sent as plain text, and unlike CreateMsg there is no sender name
			// or reply-to list.
			msg.TextBody = _body;
			foreach (string file in (_files ?? new string[0]).Where(f => !string.IsNullOrEmpty(f)))
				msg.AddAttachment(file);
			try
			{
				msg.Send();
				return true;
			}
			catch (System.Runtime.InteropServices.COMException)
			{
				// Only COMException from Send maps to false; errors raised while the message is
				// being set up propagate.
				return false;
			}
		}
	}
}
