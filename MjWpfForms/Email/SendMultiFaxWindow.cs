// MjWpfForms.Email.SendMultiFaxWindow: the list of places a document is faxed to (name, fax number,
// customer code), each to be sent or not, the numbers editable; OK hands the checked ones back in
// m_ToName, m_ToFaxno and m_ToCcode (the caller sends them). The e-mail settings are held.
using System;
using System.Data;
using System.Linq;
using MjLib;
using R = MjWpfForms.Properties.Resources;

namespace MjWpfForms.Email
{
    public class SendMultiFaxWindow : MailWindow
    {
        readonly DataTable m_list = new DataTable();

        public string[] m_ToName, m_ToFaxno, m_ToCcode;

        public SendMultiFaxWindow(IConfigManager configEmail, string officeName, string[] toName, string[] faxNo, string[] cCode)
        {
            Config = configEmail;
            Sender = officeName;
            m_list.Columns.Add(R.EmailSend, typeof(bool));
            m_list.Columns.Add(R.EmailTo, typeof(string));
            m_list.Columns.Add(R.FaxNo, typeof(string));
            m_list.Columns.Add("code", typeof(string));
            for (int i = 0; i < toName.Length; i++)
                m_list.Rows.Add(true, toName[i], faxNo[i], cCode[i]);
            Title = R.FaxTitle;
            Content = ListWindow.Layout(this, ListWindow.Grid(m_list, 1, 3), R.Ok, Confirm);
        }

        public IConfigManager Config { get; }
        public string Sender { get; }

        void Confirm()
        {
            var rows = m_list.Rows.Cast<DataRow>().Where(r => (bool)r[0] && !string.IsNullOrWhiteSpace(Convert.ToString(r[2]))).ToList();
            if (rows.Count == 0)
            {
                MsgBox.ShowExclamation(this, R.FaxNone);
                return;
            }
            m_ToName = rows.Select(r => Convert.ToString(r[1])).ToArray();
            m_ToFaxno = rows.Select(r => Convert.ToString(r[2])).ToArray();
            m_ToCcode = rows.Select(r => Convert.ToString(r[3])).ToArray();
            DialogResult = true;
        }
    }
}
