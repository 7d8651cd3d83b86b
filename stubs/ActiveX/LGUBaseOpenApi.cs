// Stand-in for AxLGUBASEOPENAPILib (the LG U+ call centre ActiveX): never logs in or connects, so no call or channel event ever arrives.
using System;
using System.Windows.Forms;

namespace AxLGUBASEOPENAPILib
{
	public class _DLGUBaseOpenApiEvents_SendLoginResultEventEvent : EventArgs
	{
		public _DLGUBaseOpenApiEvents_SendLoginResultEventEvent(string bstrLoginResult) { this.bstrLoginResult = bstrLoginResult; }
		public string bstrLoginResult;
	}
	public class _DLGUBaseOpenApiEvents_SendRingEventEvent : EventArgs
	{
		public _DLGUBaseOpenApiEvents_SendRingEventEvent(string bstrRingEvent) { this.bstrRingEvent = bstrRingEvent; }
		public string bstrRingEvent;
	}
	public class _DLGUBaseOpenApiEvents_SendChannelListEventEvent : EventArgs
	{
		public _DLGUBaseOpenApiEvents_SendChannelListEventEvent(string bstrChannelList) { this.bstrChannelList = bstrChannelList; }
		public string bstrChannelList;
	}
	public class _DLGUBaseOpenApiEvents_SendChannelOutEventEvent : EventArgs
	{
		public _DLGUBaseOpenApiEvents_SendChannelOutEventEvent(string bstrChannelOut) { this.bstrChannelOut = bstrChannelOut; }
		public string bstrChannelOut;
	}
	public delegate void _DLGUBaseOpenApiEvents_SendLoginResultEventEventHandler(object sender, _DLGUBaseOpenApiEvents_SendLoginResultEventEvent e);
	public delegate void _DLGUBaseOpenApiEvents_SendRingEventEventHandler(object sender, _DLGUBaseOpenApiEvents_SendRingEventEvent e);
	public delegate void _DLGUBaseOpenApiEvents_SendChannelListEventEventHandler(object sender, _DLGUBaseOpenApiEvents_SendChannelListEventEvent e);
	public delegate void _DLGUBaseOpenApiEvents_SendChannelOutEventEventHandler(object sender, _DLGUBaseOpenApiEvents_SendChannelOutEventEvent e);

	public class AxLGUBaseOpenApi : Control
	{
		public event _DLGUBaseOpenApiEvents_SendLoginResultEventEventHandler SendLoginResultEvent;
		public event _DLGUBaseOpenApiEvents_SendRingEventEventHandler SendRingEvent;
		public event _DLGUBaseOpenApiEvents_SendChannelListEventEventHandler SendChannelListEvent;
		public event _DLGUBaseOpenApiEvents_SendChannelOutEventEventHandler SendChannelOutEvent;

		public bool IsConnected() => false;
		public bool LoginServer(string loginId, string password, string serverIp) => false;
		public int DisconnectServer() => 0;
		public int Click2Call(string telNo, string option1, string option2) => -1;
	}
}
