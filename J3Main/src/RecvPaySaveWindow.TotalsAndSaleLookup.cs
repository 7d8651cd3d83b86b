/*
 * Handles the money side of a receipt or payment slip window: totals, balance after the slip,
 * points to save, card fee and pay date, bill note lookup, and linking the slip to a sale or
 * purchase master record. Totals flow from the amount, discount and used-point fields into
 * txtTotal and then into txtPresent through DispPresent. ReFreshSaleData is the main chain when a
 * slip is linked. It sets m_iMasterIndex, calls FindDealTotalByDealNum, reloads prices and totals,
 * and ends with SetSavePoint. In edit mode, m_fOldTot and m_fOldPoint hold the stored slip's
 * figures. Get_cur and Before_Customers_Update_Point add them back so the slip is not counted
 * twice.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace J3Main
{
	public partial class RecvPaySaveWindow : Window, IComponentConnector
	{
		/// <summary>
		/// Fills txtSavepoint from txtAmount and the customer's cash or card point rate. Rates stay
		/// 0 unless m_iPointIndex is 1 and a customer is chosen, so in other cases the saved point
		/// becomes 0. For example, an amount of 10000 at a cash rate of 1 gives 100.
		/// </summary>
		private void SetSavePoint()
		{
			double cashRate = 0.0;
			double cardRate = 0.0;
			// Reset on each call so a flag from an earlier linked sale does not carry into the
			// next calculation.
			this.m_bVisit_Take = false;
			if (this.m_iPointIndex == 1)
			{
				if (this.fbCustomers.Code.ToString() != "")
				{
					// cardRate is used below when deal type "1" is selected and cashRate otherwise.
					PointEditTable.GetCustomerPointRate(GVar.Db, int.Parse(this.fbCustomers.Code.ToString()), out cashRate, out cardRate);
					// The visit-take flag is looked up only when a sale number is linked and the
					// connection uses one of two specific database users.
					if (this.txtSaleNum.Text != "" && (GVar.Db.DbUser.Equals("shopuser01") || GVar.Db.DbUser.Equals("shopuser02")))
					{
						string commandText = string.Empty;
						commandText = "SELECT os.visit_take, sp.pt_cash, sp.pt_card";
						commandText += " FROM sale_m AS m";
						commandText += " INNER JOIN sale_ord_m AS om ON m.midx=om.shopexport_code";
						commandText += " INNER JOIN sale_ord_s AS os ON om.midx=os.midx";
						commandText += " INNER JOIN customers AS c ON m.ccode=c.code";
						commandText += " INNER JOIN customers_s AS cs ON c.code = cs.ccode";
						commandText += " INNER JOIN shop_point AS sp ON cs.mb_lv = sp.idx";
						// The query follows the sale master to its order master through
						// shopexport_code, then to the order detail. Only the first row's
						// visit_take decides the flag, and 1 means true.
						commandText = commandText + " WHERE m.midx=" + GMod.ConvertToInt(this.txtSaleNum.Text).ToString();
						DataTable dataTable = GVar.Db.GetDataTable(commandText, true, false);
						if (dataTable != null && dataTable.Rows.Count > 0)
						{
							DataRow dataRow = dataTable.Rows[0];
							this.m_bVisit_Take = (GMod.ConvertToInt(dataRow["visit_take"].ToString()) == 1);
						}
					}
				}
				else
				{
					cashRate = 0.0;
					cardRate = 0.0;
				}
			}
			else
			{
				cashRate = 0.0;
				cardRate = 0.0;
			}
			// The field is written only for sales with point use on; in any other case
			// txtSavepoint keeps its current text.
			if (this.m_BizMode == BizMode.SALE && this.m_bPointUseYn)
			{
				double amount;
				// An empty field, or a lone "-" while a negative number is being typed, counts as
				// 0 so double.Parse is not given text it cannot read.
				if (this.txtAmount.Text == "")
				{
					amount = 0.0;
				}
				else if (this.txtAmount.Text.ToString() != "-")
				{
					amount = double.Parse(this.txtAmount.Text.ToString());
				}
				else
				{
					amount = 0.0;
				}
				// The extra visit-pickup rate applies only to the first of the two users. Its
				// config default is "1", meaning 1 percent. For example, an amount of 10000 at
				// card rate 2 plus visit rate 1 gives 200 + 100 = 300.
				if (this.txtSaleNum.Text != "" && this.m_bVisit_Take && GVar.Db.DbUser.Equals("shopuser01"))
				{
					double visitExtraRate = GMod.ConvertToDouble(GVar.ConfigDB.GetValue("쇼핑몰_방문수령시포인트추가적립", "1"));
					double dealPoints = 0.0;
					if (this.cmbDealType.SelectedValue.ToString() == "1")
					{
						dealPoints = amount * (cardRate / 100.0);
					}
					else
					{
						dealPoints = amount * (cashRate / 100.0);
					}
					// Rounding happens once, after the rate point and the visit bonus are added
					// together. Math.Round(double) rounds midpoints to even, so 12.5 becomes 12.
					this.txtSavepoint.Text = Math.Round(dealPoints + amount * (visitExtraRate / 100.0)).ToString();
				}
				else if (this.cmbDealType.SelectedValue.ToString() == "1")
				{
					this.txtSavepoint.Text = Math.Round(amount * (cardRate / 100.0)).ToString();
				}
				else
				{
					this.txtSavepoint.Text = Math.Round(amount * (cashRate / 100.0)).ToString();
				}
			}
		}

		private void txtDc_TextChanged(object sender, TextChangedEventArgs e)
		{
			this.DispTotal_Sub();
		}

		/// <summary>
		/// Total is amount plus discount plus used points, and the tax refund is added only with
		/// the tax-refund add-on. For example, 9000 + 500 + 500 = 10000, and with a before-balance
		/// of 25000 the present field shows 15000. Nothing happens while any of the four checked
		/// fields is still null.
		/// </summary>
		private void DispTotal_Sub()
		{
			double total = 0.0;
			if (this.txtAmount != null && this.txtDc != null && this.txtPresent != null && this.txtUsepoint != null)
			{
				total = double.Parse(this.txtAmount.Value.ToString()) + double.Parse(this.txtDc.Value.ToString()) + double.Parse(this.txtUsepoint.Value.ToString());
				if (GVar.ConfigDB.AddonTaxRefund)
				{
					total += double.Parse(this.txtTaxRefund.Value.ToString());
				}
				this.txtTotal.Text = total.ToString();
				this.DispPresent(total);
			}
		}

		/// <summary>
		/// Same total as DispTotal_Sub but without the tax refund. In edit mode it also calls
		/// Set_OldValue once the chosen customer differs from m_ccode.
		/// </summary>
		private void DispTotal()
		{
			double total = 0.0;
			if (this.txtAmount != null && this.txtDc != null && this.txtPresent != null && this.txtUsepoint != null)
			{
				total = double.Parse(this.txtAmount.Value.ToString()) + double.Parse(this.txtDc.Value.ToString()) + double.Parse(this.txtUsepoint.Value.ToString());
				this.txtTotal.Text = total.ToString();
				this.DispPresent(total);
				// Set_OldValue then sees m_ccode differ from the code and zeroes both old values.
				// Switching customers in edit mode therefore stops the old slip from being added
				// back to the new customer.
				if (this.m_saveMode == SaveMode.EDIT && this.m_ccode != this.fbCustomers.Code)
				{
					this.Set_OldValue();
				}
			}
		}

		/// <summary>
		/// Reads the stored slip's total (amount + dc + usepoint) and its net point change
		/// (usepoint minus savepoint). For example, 9000 + 500 + 500 with savepoint 90 gives oldtot
		/// 10000 and oldpoint 410. Both are kept only when editing with the same customer;
		/// otherwise they become 0.
		/// </summary>
		private void Set_OldValue()
		{
			string ccode = this.fbCustomers.Code;
			string commandText = " select amount + dc + usepoint as oldtot, usepoint - `savepoint` as oldpoint from  " + this.MainTable;
			// Nidx must be numeric text, or int.Parse throws before any query runs.
			commandText = commandText + " WHERE nidx = " + int.Parse(this.Nidx).ToString();
			DataTable dataTable = GVar.Db.GetDataTable(commandText, true, false);
			if (dataTable.Rows.Count > 0)
			{
				DataRow dataRow = dataTable.Rows[0];
				if (this.m_saveMode == SaveMode.EDIT && this.m_ccode == ccode)
				{
					this.m_fOldTot = double.Parse(dataRow["oldtot"].ToString());
					this.m_fOldPoint = double.Parse(dataRow["oldpoint"].ToString());
				}
				else
				{
					this.m_fOldTot = 0.0;
					this.m_fOldPoint = 0.0;
				}
			}
			else
			{
				this.m_fOldTot = 0.0;
				this.m_fOldPoint = 0.0;
			}
		}

		/// <summary>
		/// Present balance is the before-balance minus the given total. It goes negative when the
		/// total exceeds the balance.
		/// </summary>
		private void DispPresent(double _tot)
		{
			this.txtPresent.Text = (double.Parse(this.txtBefore.Value.ToString()) - _tot).ToString();
		}

		private void fbCRCard_AfterFind(object sender, bool succ)
		{
			if (this.m_BizMode == BizMode.SALE)
			{
				this.CRCard_Validate(this.fbCRCard.Code);
			}
		}

		/// <summary>
		/// Looks up the card's fee percent and settlement days, then shows the fee on the current
		/// amount and the expected pay date. For example, 100000 at a 2.5 fee gives 2500. The pay
		/// date is computed by the database as its sysdate plus setday days.
		/// </summary>
		private void CRCard_Validate(string _code)
		{
			double amount = double.Parse(this.txtAmount.Value.ToString());
			// An empty code becomes -1 so int.Parse succeeds. That id is then used for the lookup,
			// and when no card row comes back the else branch shows the 0% defaults.
			if (_code == "")
			{
				_code = "-1";
			}
			string commandText = " SELECT a.fee, a.setday, CONCAT('(',a.fee,'%)') as fee_name, concat('(',a.setday,'일후)') as setday_name, ";
			commandText += " date_add(sysdate(),interval a.setday day) as paydate FROM credit_card as a";
			commandText = commandText + " WHERE a.nidx = " + int.Parse(_code).ToString();
			DataTable dataTable = GVar.Db.GetDataTable(commandText, true, false);
			if (dataTable.Rows.Count > 0)
			{
				DataRow dataRow = dataTable.Rows[0];
				double feeRate = double.Parse(dataRow["fee"].ToString());
				int.Parse(dataRow["setday"].ToString());
				this.labCharge.Content = dataRow["fee_name"].ToString();
				this.labPaydate.Content = dataRow["setday_name"].ToString();
				double fee = amount * (feeRate / 100.0);
				this.txtChargeCard.Text = fee.ToString();
				this.dtpPaydate.EditValue = GMod.ConvertToDateTime(dataRow["paydate"]);
			}
			else
			{
				// No matching card: fee label 0%, fee 0, and the pay date cleared.
				this.labCharge.Content = "(0%)";
				this.labPaydate.Content = Properties.Resources.Str03188;
				this.txtChargeCard.Text = "0";
				this.dtpPaydate.EditValue = null;
			}
		}

		private void btnCalculator_Click(object sender, RoutedEventArgs e)
		{
			// Starts the calculator from a fixed System32 path.
			Process.Start("C:\\Windows\\System32\\" + "calc.exe");
		}

		/// <summary>
		/// On a successful bill note find, loads its fields and then reads a per-user setting whose
		/// section name is the title with underscores removed (default True). When that setting is
		/// on, the slip saves at once. A failed find clears the four bill note fields.
		/// </summary>
		private void fbBNote_AfterFind(object sender, bool succ)
		{
			if (succ)
			{
				this.BillNote_Validate(this.fbBNote.Code);
				this.m_bNoteAutoSave = bool.Parse(GMod.GetUserConfig(this.m_Title_Name.Replace("_", ""), 1).GetValue("입출금전표_어음선택시바로저장", "True"));
				if (this.m_bNoteAutoSave)
				{
					this.AutoSaveTrans();
					return;
				}
			}
			else
			{
				this.txtBNote_Amount.Text = "";
				this.txtBNote_expiredate.Text = "";
				this.txtBNote_Publisher.Text = "";
				this.txtBNote_Remarks.Text = "";
			}
		}

		/// <summary>
		/// Only acts for a new slip. It clicks btnSave when enabled and otherwise clicks
		/// btnComplexSave, without checking whether btnComplexSave is enabled.
		/// </summary>
		private void AutoSaveTrans()
		{
			if (this.m_saveMode == SaveMode.ADDNEW)
			{
				if (this.btnSave.IsEnabled)
				{
					ControlsUtil.PerformClick(this.btnSave);
					return;
				}
				ControlsUtil.PerformClick(this.btnComplexSave);
			}
		}

		private void BillNote_Validate(string _code)
		{
			string commandText = "";
			commandText = " select amount, publisher, cast(expiredate as char) as expiredate, remarks from billnote ";
			// A null code becomes empty, and backslashes and single quotes are doubled so the code
			// stays inside the SQL string literal. With no match, the bill note fields keep their
			// previous text.
			commandText = commandText + " WHERE code = '" + (_code ?? "").Replace("\\", "\\\\").Replace("'", "''") + "'";
			DataTable dataTable = GVar.Db.GetDataTable(commandText, true, false);
			if (dataTable.Rows.Count > 0)
			{
				DataRow dataRow = dataTable.Rows[0];
				this.txtBNote_Amount.Text = dataRow["amount"].ToString();
				this.txtBNote_expiredate.Text = dataRow["expiredate"].ToString();
				this.txtBNote_Publisher.Text = dataRow["publisher"].ToString();
				this.txtBNote_Remarks.Text = dataRow["remarks"].ToString();
			}
		}

		/// <summary>
		/// Returns the customer's balance after this slip as text: payable (cur_arrear) for buying,
		/// receivable (cur_recvbl) for selling. In edit mode, m_fOldTot is added back before the
		/// new total is subtracted. For example, 50000 + 10000 - 12000 = 48000. A missing customer
		/// row or another mode gives "0".
		/// </summary>
		private string Get_cur(string _ccode)
		{
			string commandText = " SELECT cur_arrear, cur_recvbl FROM customers ";
			commandText = commandText + " WHERE code = " + int.Parse(_ccode).ToString();
			DataTable dataTable = GVar.Db.GetDataTable(commandText, true, false);
			double balance = 0.0;
			if (dataTable.Rows.Count > 0)
			{
				DataRow dataRow = dataTable.Rows[0];
				switch (this.m_saveMode)
				{
				case SaveMode.ADDNEW:
					switch (this.m_BizMode)
					{
					case BizMode.BUY:
						balance = double.Parse(dataRow["cur_arrear"].ToString()) - double.Parse(this.txtTotal.Value.ToString());
						break;
					case BizMode.SALE:
						balance = double.Parse(dataRow["cur_recvbl"].ToString()) - double.Parse(this.txtTotal.Value.ToString());
						break;
					}
					break;
				case SaveMode.EDIT:
					switch (this.m_BizMode)
					{
					case BizMode.BUY:
						balance = double.Parse(dataRow["cur_arrear"].ToString()) + this.m_fOldTot - double.Parse(this.txtTotal.Value.ToString());
						break;
					case BizMode.SALE:
						balance = double.Parse(dataRow["cur_recvbl"].ToString()) + this.m_fOldTot - double.Parse(this.txtTotal.Value.ToString());
						break;
					}
					break;
				}
			}
			return balance.ToString();
		}

		/// <summary>
		/// Adds m_Total back to the customer's payable or receivable, depending on mode. Assigning
		/// data_updated to itself keeps that column at its stored value. It returns true when the
		/// mode builds no SQL, and otherwise true only if at least one row changed.
		/// </summary>
		private bool Before_Customers_Update()
		{
			string sql = string.Empty;
			if (this.m_BizMode == BizMode.BUY)
			{
				sql = "UPDATE customers SET  cur_arrear = cur_arrear + " + this.m_Total.ToString() + " , data_updated = data_updated where code = " + this.m_ccode;
			}
			else if (this.m_BizMode == BizMode.SALE)
			{
				sql = "UPDATE customers SET  cur_recvbl = cur_recvbl + " + this.m_Total.ToString() + " , data_updated = data_updated where code = " + this.m_ccode;
			}
			return !(sql != string.Empty) || GVar.Db.ExecuteNonQuery(sql) > 0;
		}

		/// <summary>
		/// Adds m_fOldPoint back to the customer's current points. It returns false when no row was
		/// updated. With the shop-manage add-on, the shop point total is then recalculated for the
		/// same customer.
		/// </summary>
		private bool Before_Customers_Update_Point()
		{
			string sql = string.Empty;
			sql = "UPDATE customers SET  cur_pt = cur_pt + " + this.m_fOldPoint.ToString() + " , data_updated = data_updated where code = " + this.m_ccode;
			if (sql != string.Empty)
			{
				if (GVar.Db.ExecuteNonQuery(sql) <= 0)
				{
					return false;
				}
				if (GVar.ConfigDB.AddonShopManage)
				{
					CustomerShopTable.SetShopCurPoint(GVar.Db, this.m_ccode);
				}
			}
			return true;
		}

		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Plain F2, with no modifier keys, acts as the save button only while it is enabled.
			// Marking the event handled keeps the key from reaching the focused control.
			if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None && this.btnSave.IsEnabled)
			{
				ControlsUtil.PerformClick(this.btnSave);
				e.Handled = true;
			}
		}

		private void chkBaseDay_Click(object sender, RoutedEventArgs e)
		{
			// The check state is saved to the form config first, so it persists even when no
			// customer is chosen and nothing is recalculated.
			this.m_cfgForm.SetValue("chkBaseDay", this.chkBaseDay.IsChecked.ToString());
			if (this.fbCustomers.Code != "")
			{
				this.GetRecvPayPrice(this.fbCustomers.Code);
				this.DispPresent(GMod.ConvertToDouble(this.txtTotal.Text));
			}
		}

		private void chkDealTypeFix_Click(object sender, RoutedEventArgs e)
		{
			// Both the lock flag and the current deal type are stored, so the fixed deal type can
			// be restored with the lock.
			this.m_cfgForm.SetValue("chkDealTypeFix", this.chkDealTypeFix.IsChecked.ToString());
			this.m_cfgForm.SetValue("cmbDealType", this.cmbDealType.SelectedValue.ToString());
			this.Setting_DealTypeFix();
		}

		private void Setting_DealTypeFix()
		{
			// The combo is disabled only when the box is explicitly checked; unchecked or
			// indeterminate leaves it enabled.
			if (this.chkDealTypeFix.IsChecked.GetValueOrDefault() && this.chkDealTypeFix.IsChecked != null)
			{
				this.cmbDealType.IsEnabled = false;
				return;
			}
			this.cmbDealType.IsEnabled = true;
		}

		private void Window_ContentRendered(object sender, EventArgs e)
		{
			// The window closes as soon as it is rendered if the user lacks input rights for a new
			// slip or edit rights for an existing one.
			if (this.m_saveMode == SaveMode.ADDNEW)
			{
				if (!GVar.Auth.CheckAuth(this.m_Title_Name, AuthorityType.INPUT, false, true, true))
				{
					base.Close();
					return;
				}
			}
			else if (this.m_saveMode == SaveMode.EDIT && !GVar.Auth.CheckAuth(this.m_Title_Name, AuthorityType.EDIT, false, true, true))
			{
				base.Close();
				return;
			}
			// The narrow width is used without a complex number; the wide width makes room for the
			// complex-slip area.
			if (this.m_sComplexNum == "")
			{
				this.Width = 580.0;
				return;
			}
			this.Width = 1035.0;
		}

		/// <summary>
		/// Applies a discount rate in one of two ways. With OptDcRateType 0, the discount is taken
		/// from the amount and the amount is left unchanged: 20000 at 5 gives dc 1000. Otherwise
		/// the discount is taken from the total and the amount becomes total minus discount: 20000
		/// at 5 gives dc 1000 and amount 19000.
		/// </summary>
		private void txtDc_rate_TextChanged(object sender, TextChangedEventArgs e)
		{
			double amount = 0.0;
			double dcRate = 0.0;
			double dc = 0.0;
			double total = 0.0;
			amount = double.Parse(this.txtAmount.Value.ToString());
			dcRate = double.Parse(this.txtDc_rate.Value.ToString());
			total = double.Parse(this.txtTotal.Value.ToString());
			if (GVar.ConfigDB.OptDcRateType == 0)
			{
				if (amount != 0.0 && dcRate != 0.0)
				{
					dc = amount * (dcRate / 100.0);
				}
				this.txtDc.Text = dc.ToString();
				return;
			}
			// With a total of 0, the amount is written back unchanged and the discount becomes 0.
			if (total != 0.0)
			{
				if (dcRate == 0.0)
				{
					dc = 0.0;
				}
				else
				{
					dc = total * (dcRate / 100.0);
				}
				amount = total - dc;
			}
			this.txtAmount.Text = amount.ToString();
			this.txtDc.Text = dc.ToString();
		}

		private void btnPoint_Click(object sender, RoutedEventArgs e)
		{
			// A customer is required because its code is parsed and its point balance is read.
			if (this.fbCustomers.Code == "")
			{
				MessageBox.Show(Properties.Resources.Str06167, Properties.Resources.Str01055);
				return;
			}
			RecvPayPointWindow recvPayPointWindow = new RecvPayPointWindow();
			recvPayPointWindow.Ccode = int.Parse(this.fbCustomers.Code);
			recvPayPointWindow.m_dAmount = double.Parse(this.txtAmount.Text.ToString());
			recvPayPointWindow.m_iPointIndex = this.m_iPointIndex;
			recvPayPointWindow.txtSave_Point.Text = this.txtSavepoint.Text;
			recvPayPointWindow.txtUse_Point.Text = this.txtUsepoint.Text;
			if (this.m_saveMode != SaveMode.ADDNEW)
			{
				// For an existing slip, the current saved point is passed with thousands
				// separators removed so it can be parsed as a number.
				recvPayPointWindow.m_dPreSavePoint = GMod.ConvertToDouble(this.txtSavepoint.Text.Replace(",", ""));
			}
			// Deal type "1" marks a non-cash deal, so the point window is told not to save at the
			// cash rate.
			if (this.cmbDealType.SelectedValue.ToString() == "1")
			{
				recvPayPointWindow.m_bCashSaveYn = false;
			}
			else
			{
				recvPayPointWindow.m_bCashSaveYn = true;
			}
			string currentPoint = CustomersTable.GetCurnPoint(int.Parse(this.fbCustomers.Code)).ToString();
			double prevPoint = 0.0;
			// The previous balance treats this slip as if it had not happened yet: current points
			// plus the points it used minus the points it saved. For example, 1000 + 200 - 50 =
			// 1150.
			prevPoint = double.Parse(currentPoint) + this.dBfUsePoint - this.dBFSavePoint;
			recvPayPointWindow.txtPrev_Point.Text = prevPoint.ToString();
			recvPayPointWindow.Owner = base.Owner;
			bool? dialogResult = recvPayPointWindow.ShowDialog();
			if (dialogResult.GetValueOrDefault() && dialogResult != null)
			{
				this.txtSavepoint.Text = recvPayPointWindow.txtSave_Point.Text;
				this.txtUsepoint.Text = recvPayPointWindow.txtUse_Point.Text;
			}
			// Totals are recomputed even when the point dialog is cancelled.
			this.DispTotal_Sub();
		}

		private void btnFindSaleNum_Click(object sender, RoutedEventArgs e)
		{
			SaleFindWindow saleFindWindow = new SaleFindWindow(this.m_BizMode, -1);
			saleFindWindow.txtDealListNum.Text = this.txtDealNum.Text;
			if (this.fbCustomers.Code != "")
			{
				saleFindWindow.fbCustomer.SetTextCode(this.fbCustomers.Code, this.fbCustomers.Text);
				saleFindWindow.fbCustomer.IsEnabled = false;
			}
			saleFindWindow.Owner = base.Owner;
			bool? dialogResult = saleFindWindow.ShowDialog();
			if (dialogResult.GetValueOrDefault() && dialogResult != null && saleFindWindow.ResultMasterIdx > 0)
			{
				// Any row returned by CheckDataTable for the chosen master blocks linking and
				// shows a message for the current mode. Only an empty or null result loads the
				// slip.
				DataTable dataTable = this.CheckDataTable(saleFindWindow.ResultMasterIdx).Copy();
				if (dataTable != null && dataTable.Rows.Count != 0)
				{
					if (this.m_BizMode == BizMode.SALE)
					{
						MessageBox.Show(Properties.Resources.Str05054, Properties.Resources.Str01055);
						return;
					}
					if (this.m_BizMode == BizMode.BUY)
					{
						MessageBox.Show(Properties.Resources.Str05052, Properties.Resources.Str01055);
						return;
					}
				}
				else
				{
					this.ReFreshSaleData(saleFindWindow.ResultMasterIdx);
				}
			}
		}

		/// <summary>
		/// Loads a sale or purchase master with its customer name and links it to this slip.
		/// Passing -1 unlinks. Returns false when nothing was linked.
		/// </summary>
		private bool ReFreshSaleData(int _masterIndex)
		{
			DataTable dataTable = null;
			DataRow dataRow = null;
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("select s.*, c.comp_name, c.comp_alias ");
			if (this.m_BizMode == BizMode.SALE)
			{
				stringBuilder.Append(" from sale_m as s");
			}
			else
			{
				stringBuilder.Append(" from buy_m as s");
			}
			stringBuilder.Append(" inner join customers as c on s.ccode = c.code");
			stringBuilder.AppendFormat(" where s.midx = {0}", _masterIndex);
			// With the Melsavia add-on, sales still in signup processing are excluded, so they
			// look not found.
			if (GVar.ConfigDB.AddonMelsavia && this.m_BizMode == BizMode.SALE)
			{
				// With the Melsavia add-on, sales still in signup processing are excluded, so they
				// look not found.
				stringBuilder.Append(" AND s.signup_ing = 0");
			}
			string strCommand = stringBuilder.ToString();
			dataTable = GVar.Db.GetDataTable(strCommand, true, false);
			if (dataTable == null)
			{
				return false;
			}
			if (dataTable.Rows.Count == 0)
			{
				// No match unlinks: the master index goes to -1 and the deal and sale numbers are
				// cleared before FindDealTotalByDealNum resets the deal price.
				this.m_iMasterIndex = -1;
				this.txtDealNum.Text = "";
				this.txtSaleNum.Text = "";
				this.FindDealTotalByDealNum();
				if (GVar.ConfigPC.GetValue("입출금전표일자", "False") == "True")
				{
					this.dtpDealdate.EditValue = GMod.ConvertToDateTime(this.m_dOldDealdate);
				}
				if (this.txtSaleNum.Text != "")
				{
					MessageBox.Show(string.Format(Properties.Resources.Str04066, _masterIndex));
				}
				else if (GVar.ConfigDB.AddonMelsavia && this.m_BizMode == BizMode.SALE && _masterIndex != -1)
				{
					MessageBox.Show("전표를 찾을 수 없거나 매출처리중이여서 가져올 수 없습니다.");
				}
				return false;
			}
			dataRow = dataTable.Rows[0];
			try
			{
				// A slip that belongs to a different customer than the one already entered is
				// refused.
				if (!string.IsNullOrEmpty(this.fbCustomers.Code) && !this.fbCustomers.Code.Equals(dataRow["ccode"].ToString()))
				{
					MjLib.MsgBox.ShowError("입력된 거래처와 전표에 등록 된 거래처 코드가 서로 다릅니다", "");
					return false;
				}
			}
			catch (Exception ex)
			{
				Console.Write(ex.Message.ToString());
			}
			this.m_iMasterIndex = _masterIndex;
			this.txtDealNum.Text = dataRow["dealnum"].ToString();
			this.txtSaleNum.Text = dataRow["midx"].ToString();
			this.fbCustomers.SetTextCode(dataRow["ccode"], dataRow["comp_name"]);
			if (GVar.ConfigPC.GetValue("입출금전표일자", "False") == "True")
			{
				this.dtpDealdate.EditValue = GMod.ConvertToDateTime(dataRow["dealdate"]);
			}
			// Order matters here. m_iMasterIndex and txtSaleNum must be set before the deal total
			// and point rate are read, and SetSavePoint runs last so it sees the refreshed amount,
			// point index and sale number.
			this.FindDealTotalByDealNum();
			this.SetPointIndex();
			this.GetRecvPayPrice(this.fbCustomers.Code);
			if (this.m_bComplexAmountYn)
			{
				this.SetComPlexAmount();
			}
			this.DispTotal();
			// Assumes the customer code loaded from the master row is numeric.
			this.m_parm_bill.M_Ccode = int.Parse(this.fbCustomers.Code);
			this.m_parm_bill.M_Ccode_name = this.fbCustomers.Text;
			this.fbBNote.IsEnabled = true;
			this.SetSavePoint();
			return true;
		}

		/// <summary>
		/// Shows the linked slip's detail total and locks the customer selector. Unlinked (-1) sets
		/// price 0 and hides the deal-balance panel. The selector stays enabled unless the complex
		/// table has more than one row.
		/// </summary>
		private void FindDealTotalByDealNum()
		{
			if (this.m_iMasterIndex == -1)
			{
				this.txtDealPrice.Text = "0";
				if (this.m_dtTable_Complex == null)
				{
					this.fbCustomers.IsEnabled = true;
				}
				else if (this.m_dtTable_Complex.Rows.Count > 1)
				{
					this.fbCustomers.IsEnabled = false;
				}
				else
				{
					this.fbCustomers.IsEnabled = true;
				}
				this.dcpDealMisu.Visibility = Visibility.Collapsed;
				this.chkPrevBaln.Visibility = Visibility.Visible;
				this.btnCate.Visibility = Visibility.Visible;
				return;
			}
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("select sum(s.tot_amt) as Total_amt ");
			if (this.m_BizMode == BizMode.SALE)
			{
				stringBuilder.Append(" from sale_d as s");
			}
			else
			{
				stringBuilder.Append(" from buy_d as s");
			}
			stringBuilder.AppendFormat(" where s.midx = {0}", this.m_iMasterIndex);
			string strCommand = stringBuilder.ToString();
			DataTable dataTable = GVar.Db.GetDataTable(strCommand, true, false);
			if (dataTable == null)
			{
				return;
			}
			if (dataTable.Rows.Count == 0)
			{
				return;
			}
			// SUM over no detail rows still returns one row with NULL, which shows as empty text.
			this.txtDealPrice.Text = dataTable.Rows[0]["Total_amt"].ToString();
			this.fbCustomers.IsEnabled = false;
			this.dcpDealMisu.Visibility = Visibility.Visible;
		}

		private void FindDealNumByMidx()
		{
		}

		/// <summary>
		/// Rejects deal dates on or before the last closing date and puts the old value back. The
		/// handler is detached during the reset so the revert does not run this check again.
		/// </summary>
		private void dtpDealdate_EditValueChanged(object sender, EditValueChangedEventArgs e)
		{
			if (this.dtpDealdate.EditValue == null)
			{
				return;
			}
			if (this.m_bNoDateEvent)
			{
				return;
			}
			if (DateTime.Compare(this.dtpDealdate.DateTime, GVar.ConfigDB.LastClosingDate) <= 0)
			{
				MjLib.MsgBox.ShowInformation(string.Format(Properties.Resources.Str06171, GVar.ConfigDB.LastClosingDate), "");
				this.dtpDealdate.EditValueChanged -= this.dtpDealdate_EditValueChanged;
				this.dtpDealdate.EditValue = (DateTime)e.OldValue;
				this.dtpDealdate.EditValueChanged += this.dtpDealdate_EditValueChanged;
				return;
			}
			// Any rows in the complex table disable the single-slip save button; no table or an
			// empty one enables it.
			if (this.m_dtTable_Complex == null)
			{
				this.btnSave.IsEnabled = true;
			}
			else if (this.m_dtTable_Complex.Rows.Count > 0)
			{
				this.btnSave.IsEnabled = false;
			}
			else
			{
				this.btnSave.IsEnabled = true;
			}
			this.lblClosingCaption.Visibility = Visibility.Collapsed;
			// Balances depend on the date only when the base-day option is on, so only then are
			// they recomputed.
			if (this.chkBaseDay.IsChecked.GetValueOrDefault() && this.chkBaseDay.IsChecked != null)
			{
				this.GetRecvPayPrice(this.fbCustomers.Code);
				this.DispPresent(GMod.ConvertToDouble(this.txtTotal.Text));
			}
		}

		/// <summary>
		/// Opens a new offset slip for the current customer. After a confirmed save, a new slip
		/// reloads the customer through FindCust, and any other mode reloads the complex edit.
		/// </summary>
		private void btnOffset_Click(object sender, RoutedEventArgs e)
		{
			RecvPaySlipSaveWindow recvPaySlipSaveWindow = new RecvPaySlipSaveWindow(SaveMode.ADDNEW);
			recvPaySlipSaveWindow.Owner = base.Owner;
			recvPaySlipSaveWindow.IsShowContinue = false;
			recvPaySlipSaveWindow.chkContinueSave.IsChecked = new bool?(false);
			recvPaySlipSaveWindow.btnFind.Visibility = Visibility.Visible;
			recvPaySlipSaveWindow.btnNew.Visibility = Visibility.Visible;
			if (this.fbCustomers.Code != "")
			{
				recvPaySlipSaveWindow.m_sCcode = this.fbCustomers.Code;
				recvPaySlipSaveWindow.m_sCName = this.fbCustomers.Text;
			}
			bool? dialogResult = recvPaySlipSaveWindow.ShowDialog();
			if (!dialogResult.GetValueOrDefault())
			{
				return;
			}
			if (this.m_saveMode == SaveMode.ADDNEW)
			{
				if (this.fbCustomers.Code != "")
				{
					this.FindCust(int.Parse(this.fbCustomers.Code.ToString()));
					return;
				}
			}
			else
			{
				this.ComplexEdit();
			}
		}

		private void chkPrevBaln_Click(object sender, RoutedEventArgs e)
		{
			// The check state is persisted before the balance is reloaded, so it is kept even
			// without a customer.
			this.m_cfgForm.SetValue("chkPrevBaln", this.chkPrevBaln.IsChecked.ToString());
			if (this.fbCustomers.Code.ToString() != "")
			{
				this.GetRecvPayPrice(this.fbCustomers.Code);
				this.DispPresent(GMod.ConvertToDouble(this.txtTotal.Text));
			}
		}

		private void btnFindSaleCancel_Click(object sender, RoutedEventArgs e)
		{
			// Unlinks the current sale by asking for master index -1.
			this.ReFreshSaleData(-1);
		}

		/// <summary>
		/// Requires a customer, then closes this dialog with a false result and m_bCloseCompulsoin
		/// set. It opens the receipt/payment management panel for this mode, reusing and refreshing
		/// an open panel when one exists.
		/// </summary>
		private void btnMoveMain_Click(object sender, RoutedEventArgs e)
		{
			if (this.fbCustomers.Code == "")
			{
				MessageBox.Show(Properties.Resources.Str06167, Properties.Resources.Str01055);
				return;
			}
			this.m_bCloseCompulsoin = true;
			base.DialogResult = new bool?(false);
			MdiChildCommon mdiChildCommon = null;
			if (this.m_BizMode == BizMode.SALE)
			{
				mdiChildCommon = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("RecvPayManageUC_SALE", false);
			}
			else
			{
				mdiChildCommon = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("RecvPayManageUC_BUY", false);
			}
			if (mdiChildCommon != null)
			{
				((RecvPayManageUC)mdiChildCommon).RefreshDataTable(int.Parse(this.fbCustomers.Code.ToString()));
				((MainWindow)Application.Current.MainWindow).MdiChildShow(mdiChildCommon);
				return;
			}
			RecvPayManageUC content = new RecvPayManageUC(this.m_BizMode, int.Parse(this.fbCustomers.Code.ToString()), false);
			((MainWindow)Application.Current.MainWindow).MdiChildShow(content);
		}

		private void SetToDay()
		{
			// The local clock is used only when the database date query returns no table.
			DateTime dtToday = DateTime.Now;
			string commandText = string.Empty;
			DataTable dataTable = null;
			commandText = "SELECT CURDATE() as today";
			dataTable = GVar.Db.GetDataTable(commandText, true, false);
			if (dataTable != null)
			{
				dtToday = (DateTime)dataTable.Rows[0]["today"];
			}
			this.m_DtToday = dtToday;
			if (this.m_BizMode == BizMode.BUY)
			{
				// The right to enter past dates is checked separately for buy and sale slips.
				this.m_bPastDayInputYn = GVar.Auth.CheckAuth("RecvPayPastDay_BUY", AuthorityType.VIEW_OR_USE, false, true, false);
				return;
			}
			this.m_bPastDayInputYn = GVar.Auth.CheckAuth("RecvPayPastDay_SALE", AuthorityType.VIEW_OR_USE, false, true, false);
		}

		/// <summary>
		/// Returns false only when the user lacks past-day rights and the deal date falls before
		/// today's server date. Today's date itself is accepted.
		/// </summary>
		private bool CheckChangeDayYn()
		{
			bool result = true;
			if (!this.m_bPastDayInputYn && this.dtpDealdate.DateTime < this.m_DtToday)
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Deleting is refused when there is no complex table, when it has no rows, or when a tax
		/// invoice is already issued.
		/// </summary>
		private void btnComplexDelete_Click(object sender, RoutedEventArgs e)
		{
			if (this.m_dtTable_Complex == null)
			{
				MessageBox.Show(Properties.Resources.Str06170, Properties.Resources.Str01055);
				return;
			}
			if (this.m_dtTable_Complex.Rows.Count == 0)
			{
				MessageBox.Show(Properties.Resources.Str06169, Properties.Resources.Str01055);
				return;
			}
			if (this.m_ReceiveTaxType == RecvPaySaveWindow.ReceiveTaxType.ISSUED)
			{
				MjLib.MsgBox.ShowInformation(Properties.Resources.Str06168, "");
				return;
			}
			this.DataDelete(this.dataGrid1.View.FocusedRowHandle);
			// If DataDelete leaves no complex table, the window switches to a fresh complex entry;
			// otherwise the totals are refreshed.
			if (this.m_dtTable_Complex == null)
			{
				this.ComplexNew();
				return;
			}
			this.SetTotalDisPlay();
		}

		/// <summary>
		/// Returns the key field of the grid row as text. A negative handle, or a row that is not a
		/// DataRowView, gives null.
		/// </summary>
		private string GetRowKey(int _rowHandle)
		{
			if (_rowHandle < 0)
			{
				return null;
			}
			DataRowView dataRowView = this.dataGrid1.GetRow(_rowHandle) as DataRowView;
			if (dataRowView == null)
			{
				return null;
			}
			return dataRowView.Row[this.m_dbObject.KeyField].ToString();
		}
	}
}
