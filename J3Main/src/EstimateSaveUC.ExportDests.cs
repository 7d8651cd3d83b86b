/*
 * Declares a private enum of the two export destinations of EstimateSaveUC: sale and order.
 */
using System.ComponentModel;
using System.Data.Common;
using System.Data.OleDb;
using System.Windows;

using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using MjLib;
using MjWpfControls;
using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.UserControls;

using System.Windows.Forms;
using System.Printing;
using System.Windows.Controls;

namespace J3Main
{
	/// <summary>
	/// 견적서입력 화면에 대한 상호 작용 논리
	/// </summary>
	public partial class EstimateSaveUC : MdiChildCommon
	{
		/// <summary>
		/// Explicit values keep Sale at 0 and Order at 1, whatever the member order.
		/// </summary>
		private enum ExportDests
		{
			Sale  = 0,
			Order = 1
		}
	}
}
