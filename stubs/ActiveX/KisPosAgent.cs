// Stand-in for AxKisPosAgentLib (the KIS card terminal agent ActiveX): no terminal is connected, so every request is declined at once.
using System;
using System.Windows.Forms;

namespace AxKisPosAgentLib
{
	public class AxKisPosAgent : Control
	{
		public const int NotConnected = -1;
		public string inAgentIP { get; set; }
		public int inAgentPort { get; set; }
		public string inTranCode { get; set; }
		public string inTradeType { get; set; }
		public string inTranGubun { get; set; }
		public string inUnitUIMode { get; set; }
		public string inTranAmt { get; set; }
		public string inVatAmt { get; set; }
		public string inSvcAmt { get; set; }
		public string inFreeAmt { get; set; }
		public string inInstallment { get; set; }
		public string inOrgAuthNo { get; set; }
		public string inOrgAuthDate { get; set; }
		public string inSignYN { get; set; }
		public string inSignFileName { get; set; }
		public string inBarCodeNumber { get; set; }
		public string inCashAuthId { get; set; }
		public string inStructVer { get; set; }
		public int outRtn { get; private set; }
		public string outAgentCode { get; private set; } = "";
		public string outAgentData { get; private set; } = "";
		public string outReplyCode { get; private set; } = "";
		public string outReplyMsg1 { get; private set; } = "";
		public string outReplyMsg2 { get; private set; } = "";
		public string outAuthNo { get; private set; } = "";
		public string outReplyDate { get; private set; } = "";
		public string outCatId { get; private set; } = "";

		public event EventHandler OnApprovalEnd;

		int Decline()
		{
			outRtn = NotConnected;
			outReplyMsg1 = "KIS agent not connected";
			outReplyMsg2 = "";
			return NotConnected;
		}
		public void Init() => Decline();
		public int KIS_ICApproval() => Decline();
		public int KIS_Approval() => Decline();
		public int KIS_Approval_Unit() => Decline();
	}
}
