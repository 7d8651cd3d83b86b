/*
 * Keeps a TCP connection to a remote caller-ID server and passes each received number to
 * CIDManager.InputSeeID. Start wires a BackgroundWorker whose DoWork reads the server IP setting,
 * connects, and then blocks inside ReceiveData for as long as the connection lasts. A failed
 * connect or receive starts a 30-second DispatcherTimer, and its tick runs the worker again.
 * ReStart and End close the shared m_Socket, which is what ends a blocked Receive. The log writer
 * and the message flag are static, so every instance shares them.
 */
using System;
using System.Windows;
using System.Net.Sockets;
using System.Net;
using System.Data;
using System.Runtime.InteropServices;
using System.IO;
using MjLib.DB;

namespace J3Main.Modules {
	public class CIDClient
	{
		public static string m_AppPath = string.Empty;
		public DateTime m_LastTimeServerChk = DateTime.Now;

		public System.ComponentModel.BackgroundWorker _backgroundWorker = new System.ComponentModel.BackgroundWorker();
		System.Windows.Threading.DispatcherTimer m_dispatcherTimer = new System.Windows.Threading.DispatcherTimer();

		public Socket m_Socket;

		public Boolean m_bSending = false;
		public const Int32 BUFFER_SIZE =1024;	// 받는 수신 버퍼
		public static CIDWriteLog log;

		/// <summary>
		/// Set by Start and ReStart and read by DoWork to decide whether Connect shows message
		/// boxes; Connect clears it after the first attempt, so timer retries stay silent.
		/// </summary>
		public static Boolean m_bConnectMsg;
		public Boolean m_bConnecting = false;    // 접속중
		private IPEndPoint ipep;

		#region ======== 서버접속 모듈 ========
		/// <summary>
		/// CID서버 Connect
		/// </summary>
		public  void Start(Boolean _bConnectMsg = false)
		{
			// SeeID 차단 변수 초기화
			CIDManager.m_bSendRCID = false;
			m_bConnectMsg = _bConnectMsg;

			#region ### Log폴더 체크 및 생성 ###
			m_AppPath = System.Environment.CurrentDirectory;
			if (!System.IO.Directory.Exists(m_AppPath + "\\Log\\CID\\Client"))
			{
				System.IO.Directory.CreateDirectory(m_AppPath + "\\Log\\CID\\Client");
			}
			#endregion

			// Each call of Start attaches another Tick handler; ReStart reuses the timer and
			// attaches none.
			m_dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
			// 30000 ms, the delay before a retry after a failed connect or a dropped connection.
			m_dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 30000);//30초


			log = new CIDWriteLog(0);  // 로그

			_backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(_backgroundWorker_DoWork);
			_backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(_backgroundWorker_RunWorkerCompleted);
			_backgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(_backgroundWorker_ProgressChanged);

			_backgroundWorker.WorkerSupportsCancellation = true;
			_backgroundWorker.RunWorkerAsync();
		}

		public  void ReStart(Boolean _bConnectMsg = false)
		{
			m_bConnectMsg = _bConnectMsg;
			m_dispatcherTimer.Stop();
			if (m_Socket != null) {
				// Closing the socket makes the old worker's blocked Receive throw, so that worker
				// leaves ReceiveData and completes.
				m_Socket.Close();
			}

			log.ReStart();

			// 중복지우기
			_backgroundWorker.Dispose();
			// A fresh worker is built because the old one may still be finishing; its completion
			// is told apart by the sender check in _backgroundWorker_RunWorkerCompleted.
			_backgroundWorker = new System.ComponentModel.BackgroundWorker();
			_backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(_backgroundWorker_DoWork);
			_backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(_backgroundWorker_RunWorkerCompleted);
			_backgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(_backgroundWorker_ProgressChanged);

			_backgroundWorker.WorkerSupportsCancellation = true;
			_backgroundWorker.RunWorkerAsync();
		}

		private void dispatcherTimer_Tick(object sender, EventArgs e)
		{
			try {
				// CancelAsync only sets CancellationPending, which DoWork never reads; if the
				// worker is still busy, RunWorkerAsync throws InvalidOperationException and this
				// tick is logged and skipped.
				_backgroundWorker.CancelAsync();
				_backgroundWorker.RunWorkerAsync();
			} catch(Exception ex) {
				log.WriteExceptionLog(ex, "[backgroundWorker중복오류]");
			}

            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
		}

		public void ReceiveData()
		{
			try
			{
				byte[] buffer = new byte[BUFFER_SIZE];
				MemoryStream ms = new MemoryStream();
				while (true)
				{
					string data = string.Empty;

					buffer.Initialize();
					ms.SetLength(0);
					ms.Position = 0;

					// Each Receive result is handled as one whole message; a return of 0 means the
					// peer closed the connection.
					int recv = m_Socket.Receive(buffer, BUFFER_SIZE, SocketFlags.None);
					if (recv <= 0)
					{
						throw new SocketException((int)SocketError.ConnectionReset);
					}
					if (recv < 4)
					{
						continue;
					}
					// The first 4 bytes are skipped as a header; reads shorter than that are
					// dropped.
					ms.Write(buffer, 4, recv - 4);

					if (ms.Length > 0)
					{
						// Decodes with the system ANSI code page and leaves out the last byte.
						// Example: recv = 15 leaves 11 bytes after the header, and the first 10 of
						// them become the string.
						data = System.Text.Encoding.Default.GetString(ms.ToArray(), 0, (int)ms.Length-1);
						 
						// EOT제거
						if (data.IndexOf((char)4) > -1)
						{
							// When an EOT character is still present, the string's last character
							// is removed, wherever the EOT stood.
							data = data.Remove(data.Length - 1, 1);
						}

						// _bDirect is false, so numbers from this server are not rebroadcast
						// through CIDServer.SendAll.
						CIDManager.InputSeeID(data, 0, false);
						log.WriteSocketLog("[Recv]", data);
					}
				}
			}
			catch (Exception ex)
			{
				m_bSending = false;
				log.WriteExceptionLog(ex, "CID서버 응답오류");
				// Schedules a reconnect in 30 seconds; the worker then completes and its socket is
				// closed in the completion handler.
				m_dispatcherTimer.Start();
			}
		}

        /*
            비정상종료등으로 종료하지않았을 경우가 있어 종료되지않는 경우가 발생됨.
        */
        public void End()
		{
            log.End();
        
            m_dispatcherTimer.Stop();    // 비정상종료등으로 종료하지않았을 경우가 있어 종료되지않는 경우가 발생됨.
            // The socket close below, not CancelAsync, is what ends a worker blocked in Receive.
            _backgroundWorker.CancelAsync();
            _backgroundWorker.Dispose();
            if (m_Socket != null)
            {
                m_Socket.Close();
            }
		}

		public bool Connect(IPEndPoint ipep, bool _isShowErrMsg)
		{
			bool bSuccess = false;

			try
			{
                m_Socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                m_bConnecting = true;
				m_Socket.Connect(ipep);
                m_bConnecting = false;
				
                if (m_Socket.Connected)
				{
                    if (_isShowErrMsg)
                    {
                        System.Windows.MessageBox.Show("[CID 접속 성공]");
                    }

					m_dispatcherTimer.Stop();

                    // Blocks here until the connection fails, so Connect returns, and the worker
                    // completes, only after the session ends; bSuccess is set true only then.
                    ReceiveData();

					bSuccess = true;

					m_bConnectMsg = false;
				}
			}
            catch (Exception ex)
			{
				if (_isShowErrMsg)	{
                    System.Windows.MessageBox.Show("[CID서버 접속 실패]: " + ex.Message.ToString());
                }

				log.WriteExceptionLog(ex, "[CID 접속 실패]");
				m_dispatcherTimer.Start();
				m_bConnectMsg = false;

                m_bConnecting = false;
				return bSuccess;
			}

			return bSuccess;
		}
		#endregion

		#region === BYTE변환 ===
		public byte[] StructToBytes(object obj)
		{
			try
			{
				// Copies a marshalable struct into a byte array of its unmanaged size through a
				// temporary HGlobal buffer; any failure shows a message box and returns null.
				int  objsize = Marshal.SizeOf(obj);
				byte[]    arr_return = new byte[objsize];
				IntPtr    objptr = Marshal.AllocHGlobal(objsize);
				Marshal.StructureToPtr(obj, objptr, false);
				Marshal.Copy(objptr, arr_return, 0, objsize);
				Marshal.FreeHGlobal(objptr);
				return arr_return;
			}
			catch (Exception ex)
			{
				System.Windows.MessageBox.Show(ex.Message.ToString());
				return null;
			}
		}
		#endregion

		private void _backgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			string strServerIP = Properties.Settings.Default.OpenSeeIDServerIP;
			// With no IP configured, End stops the timer, so no retry happens until Start or
			// ReStart runs again.
			if (strServerIP == "") {
				MessageBox.Show("원격CID 서버의 IP를 알 수 없습니다. 먼저 환경설정에서" +
					" 서버 주소를 입력하세요.\r\n\r\n환경설정 > 하드웨어 > 원격CID 서버 IP");
				log.WriteConnLog(@"서버IP오류", "원격CID 서버의 IP를 입력해야됩니다.");
				End();
				return;
			}

			// IPAddress.Parse throws on a host name or bad text, which ends the worker; the
			// completion handler then logs the error and starts the timer.
			ipep = new IPEndPoint(IPAddress.Parse(strServerIP), CIDManager.CID_PORT_NUM);

			Connect(ipep, m_bConnectMsg);
		}

		private void _backgroundWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
		{

		}

		private void _backgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			// After ReStart the old worker completes once _backgroundWorker has been replaced; the
			// sender check keeps that completion from closing the new worker's socket.
			if (sender == _backgroundWorker && m_Socket != null) {
				m_Socket.Close();
			}
			if (e.Error != null) {
				log.WriteExceptionLog(e.Error, "[CID 접속 실패]");
				m_dispatcherTimer.Start();
			}
		}
	}
}
