/*
 * Draws one page of the custom A4 receipt form by laying out its top, middle and bottom sections
 * from one margin-adjusted origin. A temporary ReceiptFormOptionWindow is shared by all three
 * sections. The data row supplies the top and bottom layout types and the middle content.
 */
using System.Data;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.XtraPrinting;
using MjWpfForms;
using Newtonsoft.Json;

namespace J3Main.BaseClasses {
	public partial class ReceiptPrint {

		//커스텀일 경우
		private void ReceiptPrintA4AllCustomForm(PrintPreviewWindow _win, DataRow dr, int _currentPageIndex, int _lastPageIndex, int _iPrintLineNumber) {
			Color myColor = m_BlueColor;

			// The fixed base offsets plus the configured margins give the origin; for example,
			// marginX 2 gives pageX 15.
			double pageX = 13 + m_receiptOptions.marginX;
			double pageY = 25 + m_receiptOptions.marginY;

			ReceiptFormOptionWindow receiptFormOptions = new ReceiptFormOptionWindow(_win);

			ReceiptPrintCustomForm_Top(_win, pageX, pageY, myColor, 0, receiptFormOptions, GMod.ConvertToInt(dr["top_type"]), false);

			ReceiptPrintCustomForm_Middle(_win, pageX, pageY, myColor, 0, receiptFormOptions, dr, false, _currentPageIndex, _lastPageIndex, _iPrintLineNumber);

			ReceiptPrintCustomForm_Bottom(_win, pageX, pageY, myColor, 0, receiptFormOptions, GMod.ConvertToInt(dr["bottom_type"]), false);

			// The window is closed only after all three sections have drawn, because each of them
			// receives it.
			receiptFormOptions.Close();
		}

	
	}
}
