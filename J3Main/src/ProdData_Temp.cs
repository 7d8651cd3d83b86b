/*
 * Holds a code with buy price, sale price and buy rate as plain settable properties; it has no
 * logic, and DesignTimeVisible(false) keeps it out of the designer toolbox.
 */
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;

using MjLib;
using MjLib.DB;
using MjWpfForms;
using MjWpfControls;
using DevExpress.Xpf.Grid;
using System.Windows.Resources;
using System.Security.Policy;
using System.Windows.Media.Animation;

namespace J3Main
{
	#region 자료 클래스 : 내부 임시 자료 클래스
	[System.ComponentModel.DesignTimeVisible(false)]
	public class ProdData_Temp
	{
		public int Code { get; set; }
		public double BuyPrice { get; set; }
		public double SalePrice { get; set; }
		public double BuyRate { get; set; }

		public ProdData_Temp()
		{
		}
	}
	#endregion
}
