using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace ValdeTra
{
	/// <summary>
	/// 수집기 화면(코드로 구성): 공지, 현재 상태, 수집 기록 목록과 트레이 아이콘.
	/// 화면이 뜨면 DataCollect.RepairMainStart를 작업 스레드에서 돌리고, DataCollect는 Invoke로
	/// 아래 함수들(DataCollect.DgMsgEvtSend)을 부른다.
	/// </summary>
	class MainFrom : Form
	{
		private Label lblNotice;
		private Label lblMsg;
		private ListBox lstMsg;
		private NotifyIcon notifyIcon;
		private Thread m_thread;

		public MainFrom()
		{
			this.Text = "ValdeTra - MES 자료수집";
			this.ClientSize = new Size(480, 320);
			lblNotice = new Label { Name = "lblNotice", Dock = DockStyle.Top, Height = 24 };
			lblMsg = new Label { Name = "lblMsg", Dock = DockStyle.Top, Height = 24 };
			lstMsg = new ListBox { Name = "lstMsg", Dock = DockStyle.Fill };
			this.Controls.Add(lstMsg);
			this.Controls.Add(lblMsg);
			this.Controls.Add(lblNotice);

			notifyIcon = new NotifyIcon { Icon = SystemIcons.Application, Text = "ValdeTra", Visible = true };
			notifyIcon.DoubleClick += (s, e) => { this.Show(); this.WindowState = FormWindowState.Normal; this.Activate(); };
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			//수집 무한 루프는 작업 스레드에서 (프로그램이 끝나면 같이 끝남)
			m_thread = new Thread(new DataCollect(this).RepairMainStart);
			m_thread.IsBackground = true;
			m_thread.Start();
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			notifyIcon.Dispose();
			base.OnFormClosed(e);
		}

		//현재 상태
		public void OutPutMsg(string strMsg)
		{
			lblMsg.Text = strMsg;
		}

		//공지
		public void OutPutNotice(string strMsg)
		{
			lblNotice.Text = strMsg;
		}

		//수집 기록: 최근 것이 위로, 1000줄까지
		public void OutPutMsg_List(string strMsg)
		{
			lstMsg.Items.Insert(0, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "  " + strMsg);
			if (lstMsg.Items.Count > 1000)
			{
				lstMsg.Items.RemoveAt(1000);
			}
		}

		//종료 전에 트레이 아이콘을 치운다
		public void NotifylconDispose(string strMsg)
		{
			notifyIcon.Visible = false;
			notifyIcon.Dispose();
		}
	}
}
