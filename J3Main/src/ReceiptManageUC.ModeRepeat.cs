/*
 * Declares, inside the ReceiptManageUC partial class, a Mode enum with three values: PUBLISH,
 * SEND_EMAIL and PRINT_SETTINGS.
 */
namespace J3Main
{
	using System.Data.Common;
	using System.Windows;
	using System.Windows.Controls;
	using MjLib;
	using System.Windows.Controls.Primitives;
	using J3Main.Modules;
	using J3Main.DbObject;
	using System.Windows.Resources;
	using System.Windows.Threading;
	using DevExpress.Xpf.Grid;
	using DevExpress.XtraPrinting;
	using System.Windows.Xps.Packaging;
	using System.Printing;
	using DevExpress.Xpf.Printing;
	using System.Windows.Interop;
	using DevExpress.Xpf.Core;
	using MjWpfControls;
	using System.Web;

	using System.Web.Security;
	using System.Security.Cryptography;
	using DevExpress.Xpf.Bars;
	using DevExpress.Xpf.DocumentViewer;
	using System.Net.Sockets;
	using Newtonsoft.Json;

	public partial class ReceiptManageUC : MdiChildCommon
	{
		/// <summary>
		/// With default numbering, PUBLISH is 0, SEND_EMAIL is 1 and PRINT_SETTINGS is 2, so any
		/// integer compared or stored for a mode follows this declaration order.
		/// </summary>
		public enum Mode { PUBLISH, SEND_EMAIL, PRINT_SETTINGS };
	}
}
