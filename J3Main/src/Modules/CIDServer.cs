// CIDServer: the caller-ID (CID) server of this PC: other PCs' CIDClient connect to port
// CIDManager.CID_PORT_NUM and get every number this PC receives (SendAll); written from its
// callers. A packet is 4 header bytes (payload length), the number and an EOT byte, as CIDClient
// reads it.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace J3Main.Modules
{
	public class CIDServer
	{
		private static readonly List<Socket> m_clients = new List<Socket>();
		private static CIDWriteLog log;

		private TcpListener m_listener;

		public void Start()
		{
			log = new CIDWriteLog(1);
			m_listener = new TcpListener(IPAddress.Any, CIDManager.CID_PORT_NUM);
			m_listener.Start();
			new Thread(AcceptClients) { IsBackground = true }.Start();
		}

		private void AcceptClients()
		{
			try
			{
				while (true)
				{
					Socket client = m_listener.AcceptSocket();
					lock (m_clients) m_clients.Add(client);
					log.WriteConnLog("[Accept]", Convert.ToString(client.RemoteEndPoint));
				}
			}
			catch (Exception ex)
			{
				// End()가 리스너를 닫으면 여기서 끝난다.
				log.WriteExceptionLog(ex, "[Accept 종료]");
			}
		}

		/// <summary>
		/// 연결된 모든 클라이언트에 전화번호를 보낸다 (끊긴 클라이언트는 뺀다).
		/// </summary>
		public static void SendAll(string _telNum)
		{
			byte[] data = Encoding.Default.GetBytes(_telNum);
			byte[] packet = new byte[4 + data.Length + 1];
			BitConverter.GetBytes(data.Length).CopyTo(packet, 0);
			data.CopyTo(packet, 4);
			packet[packet.Length - 1] = 4;   // EOT

			lock (m_clients)
			{
				foreach (Socket client in m_clients.ToArray())
				{
					try
					{
						client.Send(packet);
						log.WriteSocketLog("[Send]", _telNum);
					}
					catch (Exception ex)
					{
						log.WriteExceptionLog(ex, "[Send 실패]");
						client.Close();
						m_clients.Remove(client);
					}
				}
			}
		}

		public void End()
		{
			if (m_listener != null)
				m_listener.Stop();

			lock (m_clients)
			{
				foreach (Socket client in m_clients)
					client.Close();
				m_clients.Clear();
			}

			if (log != null)
				log.End();
		}
	}
}
