/*
 * Lets the user count cash by denomination or type a total directly, and keeps the amount as
 * comma-grouped text in mPrice. Each of the eight count boxes multiplies its count by a fixed face
 * value, from 50,000 down to 10, and shows the product in its paired label. CalcSumCash then
 * parses all eight labels to rebuild the total box and mPrice. A key press in the total box resets
 * every count and label to zero. The starting amount comes in through mGetPrice, which is read
 * only when the window loads.
 */
using DevExpress.XtraEditors;
using J3Main.Modules;
using MjLib;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
	/// <summary>
	/// Interaction logic for POSStartPriceWindow.xaml
	/// </summary>
	public partial class POSStartPriceWindow : Window
	{
		/// <summary>
		/// Starting amount, read once in Window_Loaded to fill the total box.
		/// </summary>
		public double mGetPrice;
		/// <summary>
		/// Result amount as formatted text, for example "52,000"; btnSave_Click turns an empty
		/// value into "0".
		/// </summary>
		public string mPrice = "";

		public POSStartPriceWindow()
		{
			InitializeComponent();
		}
		
		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
		}

		private void Window_ContentRendered(object sender, EventArgs e)
		{
		}

		#region 창 닫을 때 이벤트 - 제거 금지
		private void Window_Closing(object sender, CancelEventArgs e)
		{
		}
		#endregion

		#region 창 불러올 때 이벤트 - 제거 금지

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// For example, an mGetPrice of 12000 shows as "12,000".
			this.txtNumberPrice.Text = SetComma(mGetPrice.ToString());
			this.txtNumberPrice.KeyDown += TxtNumberPrice_KeyDown;
		}
		#endregion

		private void txtFive_M_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (!TextIsValid())
				return;

			double preNum, result;
			// An empty box counts as zero. Text that does not parse as a number also counts as
			// zero.
			if (this.txtFive_M.Text.ToString() == "")
			{
				result = 0;
			}
			else
			{
				double.TryParse(this.txtFive_M.Text.ToString(), out preNum);
				// For example, a count of 5 gives 250000, which shows as "250,000"; the label
				// keeps this grouped text, and CalcSumCash parses it back.
				result = 50000 * preNum;
			}
			this.labFive_M.Content = string.Format("{0:##,##0}", result);

			CalcSumCash();
		}

		private void txtOne_M_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (!TextIsValid())
				return;
			
			double preNum, result;
			if (this.txtOne_M.Text.ToString() == "")
			{
				result = 0;
			}
			else
			{
				double.TryParse(this.txtOne_M.Text.ToString(), out preNum);
				result = 10000 * preNum;
			}
			this.labOne_M.Content = string.Format("{0:##,##0}", result);
			CalcSumCash();
		}

		private void txtFive_H_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (!TextIsValid())
				return;
			
			double preNum, result;
			if (this.txtFive_H.Text.ToString() == "")
			{
				result = 0;
			}
			else
			{
				double.TryParse(this.txtFive_H.Text.ToString(), out preNum);
				result = 5000 * preNum;
			}
			this.labFive_H.Content = string.Format("{0:##,##0}", result);
			CalcSumCash();
		}

		private void txtOne_H_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (!TextIsValid())
				return;
			
			double preNum, result;
			if (this.txtOne_H.Text.ToString() == "")
			{
				result = 0;
			}
			else
			{
				double.TryParse(this.txtOne_H.Text.ToString(), out preNum);
				result = 1000 * preNum;
			}
			this.labOne_H.Content = string.Format("{0:##,##0}", result);
			CalcSumCash();

		}

		private void txtFive_B_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (!TextIsValid())
				return;
			
			double preNum, result;
			if (this.txtFive_B.Text.ToString() == "")
			{
				result = 0;
			}
			else
			{
				double.TryParse(this.txtFive_B.Text.ToString(), out preNum);
				result = 500 * preNum;
			}
			this.labFive_B.Content = string.Format("{0:##,##0}", result);
			CalcSumCash();

		}

		private void txtOne_B_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (!TextIsValid())
				return;
			
			double preNum, result;
			if (this.txtOne_B.Text.ToString() == "")
			{
				result = 0;
			}
			else
			{
				double.TryParse(this.txtOne_B.Text.ToString(), out preNum);
				result = 100 * preNum;
			}
			this.labOne_B.Content = string.Format("{0:##,##0}", result);
			CalcSumCash();
		}

		private void txtFive_T_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (!TextIsValid())
				return;
			
			double preNum, result;
			if (this.txtFive_T.Text.ToString() == "")
			{
				result = 0;
			}
			else
			{
				double.TryParse(this.txtFive_T.Text.ToString(), out preNum);
				result = 50 * preNum;
			}
			this.labFive_T.Content = string.Format("{0:##,##0}", result);
			CalcSumCash();
		}

		private void txtOne_T_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (!TextIsValid())
				return;
			
			double preNum, result;
			if (this.txtOne_T.Text.ToString() == "")
			{
				result = 0;
			}
			else
			{
				double.TryParse(this.txtOne_T.Text.ToString(), out preNum);
				result = 10 * preNum;
			}
			this.labOne_T.Content = string.Format("{0:##,##0}", result);
			CalcSumCash();
		}

		private bool TextIsValid()
		{
			// Text-changed handlers can fire while the XAML is still loading, before every named
			// control is assigned, so each handler returns until all sixteen fields are set.
			if (this.txtFive_M == null || this.labFive_M == null ||
				this.txtOne_M == null || this.labOne_M == null ||
				this.txtFive_H == null || this.labFive_H == null ||
				this.txtOne_H == null || this.labOne_H == null ||
				this.txtFive_B == null || this.labFive_B == null ||
				this.txtOne_B == null || this.labOne_B == null ||
				this.txtFive_T == null || this.labFive_T == null ||
				this.txtOne_T == null || this.labOne_T == null)
				return false;
			return true;
		}

		public void CalcSumCash()
		{
			double iSum, result;
			// Parsing with the default style accepts the thousands separators that the label
			// format added, so "50,000" plus "2,000" gives 52000.
			iSum = double.Parse(this.labFive_M.Content.ToString())
					+ double.Parse(this.labOne_M.Content.ToString())
					+ double.Parse(this.labFive_H.Content.ToString())
					+ double.Parse(this.labOne_H.Content.ToString())
					+ double.Parse(this.labFive_B.Content.ToString())
					+ double.Parse(this.labOne_B.Content.ToString())
					+ double.Parse(this.labFive_T.Content.ToString())
					+ double.Parse(this.labOne_T.Content.ToString());

			result = iSum;
			// Writing the total box also fires txtNumberPrice_TextChanged, which copies the same
			// text into mPrice.
			this.txtNumberPrice.Text = SetComma(iSum.ToString());
			mPrice = SetComma(result.ToString());
		}

		string SetComma(string argNum)
		{
			string result = string.Empty;
			// Only the integer part is grouped, and the fractional digits are kept as written, so
			// "1234567.5" becomes "1,234,567.5".
			if (argNum.Contains("."))
			{
				int iLen = argNum.Substring(argNum.IndexOf('.')).Length;
				string[] aTemp = argNum.Split('.');

				string sPreAmt = string.Format("{0:#,0}", double.Parse(aTemp[0]));
				result = string.Format("{0}" + "." + "{1}", sPreAmt, aTemp[1]);
			}
			else
			{
				string sPreAmt = string.Format("{0:#,0}", double.Parse(argNum));
				result = string.Format("{0}", sPreAmt);
			}
			return result;
		}

		private void btnSave_Click(object sender, RoutedEventArgs e)
		{
			if (string.IsNullOrEmpty(mPrice))
			{
				mPrice = "0";
			}
			// Setting DialogResult closes a window opened with ShowDialog and reports true.
			this.DialogResult = true;
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void txtNumberPrice_TextChanged(object sender, TextChangedEventArgs e)
		{
			mPrice = this.txtNumberPrice.Text;
		}

		private void TxtNumberPrice_KeyDown(object sender, KeyEventArgs e)
		{
			// Typing a total directly discards the denomination breakdown. Each assignment to a
			// count box runs its text-changed handler, which also recalculates the total.
			txtFive_M.Text = "0";
			txtOne_M.Text = "0";
			txtFive_H.Text = "0";
			txtOne_H.Text = "0";
			txtFive_B.Text = "0";
			txtOne_B.Text = "0";
			txtFive_T.Text = "0";
			txtOne_T.Text = "0";
			labFive_M.Content = "0";
			labOne_M.Content = "0";
			labFive_H.Content = "0";
			labOne_H.Content = "0";
			labFive_B.Content = "0";
			labOne_B.Content = "0";
			labFive_T.Content = "0";
			labOne_T.Content = "0";

			string txnt = ((TextBox)sender).Text;
		}
	}
}
