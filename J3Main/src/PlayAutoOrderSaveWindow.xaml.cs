/*
 * Shows one PlayAuto order's details and a grid of the products mapped to it. On load, it runs the
 * shared window setup and fetches the order's detail rows for m_sOrdNo. It then adds one marker
 * row per plus-option entry and copies the first row into the text boxes. Finally it queries
 * mapped products by m_PlayAutoKey, the master code, the product name, the option and the
 * plus-option names. RefreshData must run before RefreshSheet, because the query reads the text
 * boxes, m_sMasterCode and the marker rows. After rendering, the window closes if CheckApiYn
 * fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;

using MjLib;
using MjWpfControls;
using J3Main.BaseClasses;

using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using DevExpress.Data;

namespace J3Main
{
	/// <summary>
	/// playauto save order info
	/// </summary>
	public partial class PlayAutoOrderSaveWindow : Window
	{
		/// <summary>
		/// Holds the order detail rows until RefreshSheet replaces it with the product query result
		/// that the grid is bound to.
		/// </summary>
		public System.Data.DataTable m_dtTable;

		private ModPlayAuto m_ModPlayAuto;

		/// <summary>
		/// Form-level settings; the grid settings below are looked up by this config's ID, so this
		/// must be created first.
		/// </summary>
		private IConfigManager m_cfgForm;
		private IConfigManager m_cfgGrid;

		//plauyauto order no
		public string m_sOrdNo { get; set; }

		public string m_PlayAutoKey { get; set; }
		public string m_sMasterCode { get; set; }

		public PlayAutoOrderSaveWindow()
		{
			this.InitializeComponent();

			m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
			m_dtTable = null;

			m_ModPlayAuto = ModPlayAuto.Instance;
		}

		#region EventHandler
		/// <summary>
		/// Each step that fails closes the window and stops the sequence; RefreshSheet runs only
		/// after the detail rows and text boxes are filled.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
			{
				this.Close();
				return;
			}

			if (LoadDataTable() == false)
			{
				this.Close();
				return;
			}

			InitSpread();
			if (RefreshData() == false)
			{
				this.Close();
				return;
			}
			RefreshSheet();
		}
	
		private void InitSpread()
		{
			//style initialize			
			this.dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			GMod.WindowClosingCommon(this, m_cfgForm);
			// Saves the grid layout so the next SetMjStyle call with the same grid config can
			// restore it.
			this.dataGrid1.MjSaveLayout();
		}

		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.F2)
			{
				ModifierKeys modifiers = e.KeyboardDevice.Modifiers;
			}
		}

		private void Window_ContentRendered(object sender, EventArgs e)
		{
			// Shows a message pointing to the PlayAuto site setting and closes the window when no
			// site is registered.
			if (m_ModPlayAuto.CheckApiYn(GVar.Db) == false)
			{
				MessageBox.Show("플레이오토 사이트가 등록되지 않았습니다.\n\n환경설정 [일반>1-10.플레이오토설정]에 사이트를 등록하여 주십시오.", Properties.Resources.Str01055);
				this.Close();
				return;
			}
		}
		#endregion

		#region functions
		//데이터 로딩
		private bool LoadDataTable()
		{
			// Disposes any earlier table before it is replaced.
			if (m_dtTable != null) m_dtTable.Dispose();
			m_dtTable = m_ModPlayAuto.PlayAutoOrderSearchDetail(GVar.Db, this.m_sOrdNo, false);
			if (m_dtTable == null) return false;

			// Iterates over a copy because rows are added to m_dtTable inside the loop, and
			// changing the collection being enumerated would throw.
			foreach (DataRow dr in m_dtTable.Copy().Rows)
			{
				if (dr["PlusOption"].ToString() != string.Empty)
				{
					string PlusOption = GMod.CnvSQLData(dr["PlusOption"].ToString(), false);
					string[] arPlusOp = PlusOption.Split(',');

					// Each comma entry yields one marker row, named by the text before its first
					// '/'; for example "Bag/1, Case/2" adds rows named "Bag" and "Case".
					for (int i = 0; i < new List<string>(arPlusOp).Count(); i++)
					{
						string[] arValue = arPlusOp[i].TrimStart(' ').Split('/');
						string sProdName = string.Empty;
						sProdName = arValue[0].ToString();
						DataRow newr = m_dtTable.NewRow();
						newr["mastercode"] = "추가구매상품";
						newr["prodcode"] = "";
						newr["prodname"] = sProdName;
						newr["option"] = "";
						m_dtTable.Rows.Add(newr);
					}
				}
			}
			return true;
		}

		//주문데이터 표시
		private bool RefreshData()
		{
			// With no rows, the text boxes and m_sMasterCode keep their current values, and the
			// method still returns true.
			if (m_dtTable.Rows.Count > 0)
			{
				DataRow dr = m_dtTable.Rows[0];
				m_sMasterCode = dr["mastercode"].ToString();
				txtorderNo.Text = dr["Number"].ToString();
				txtSiteName.Text = dr["SiteName"].ToString();
				txtorderState.Text = dr["OrderState"].ToString();
				txtOrderDate.Text = dr["OrderDate"].ToString();
				txtCashDate.Text = dr["CashDate"].ToString();
				txtSendDate.Text = dr["SendDate"].ToString();
				txtProdName.Text = dr["ProdName"].ToString();
				txtOption.Text = dr["Option"].ToString();
				txtOptPrice.Text = dr["OptionPrice"].ToString();
				txtPlusOption.Text = dr["PlusOption"].ToString();
				txtPlusOptPrice.Text = dr["PlusOptionPrice"].ToString();
				txtPrice.Text = dr["Price"].ToString();
				txtCount.Text = dr["Count"].ToString();
				txtCostPrice.Text = dr["CostPrice"].ToString();
				txtSupplyPrice.Text = dr["SupplyPrice"].ToString();
				txtDelivMethod.Text = dr["DelivMethod"].ToString();
				txtDelivPrice.Text = dr["DelivPrice"].ToString();
				txtorderName.Text = dr["OrderName"].ToString();
				txtorderTel.Text = dr["OrderTel"].ToString();
				txtorderHTel.Text = dr["OrderHtel"].ToString();
				txtorderEmail.Text = dr["OrderEmail"].ToString();
				txtRecipientName.Text = dr["RecipientName"].ToString();
				txtRecipientNameEng.Text = dr["RecipientNameEng"].ToString();
				txtRecipientTel.Text = dr["RecipientTel"].ToString();
				txtRecipientHTel.Text = dr["RecipientHtel"].ToString();
				txtRecipientZip.Text = dr["RecipientZip"].ToString();
				txtRecipientAddress.Text = dr["RecipientAddress"].ToString();
			}

			return true;
		}

		private void RefreshSheet()
		{
			string sSql;
			string sWhere = string.Empty;
			//단품조회

			sSql = GetSqlSelect_SingleProd();
			sWhere += " AND b.code <> 1"; //배송비는 제외하고
			// sWhere always holds " AND b.code <> 1" here, and Substring(4) drops the leading "
			// AND", giving " WHERE b.code <> 1".
			if (sWhere != string.Empty)
			{
				sSql += " WHERE" + sWhere.Substring(4);
			}
			sSql += " ORDER BY a.pt_pname, a.pt_opname";

			// GetSqlSelect_SingleProd has already read the marker rows, so the detail table can be
			// discarded now.
			if (m_dtTable != null) m_dtTable.Dispose();
			m_dtTable = GVar.Db.GetDataTable(sSql);
			this.dataGrid1.ItemsSource = m_dtTable;
		}

		//단품sheet 조회 sql
		private string GetSqlSelect_SingleProd()
		{
			string sSql = string.Empty;

			sSql = "SELECT";
			sSql += " a.pcode, b.name, b.norm, ";
			sSql += " a.pt_pmcode, a.pt_pname, a.pt_opname";
			sSql += " FROM playauto_prod AS a";
			sSql += " INNER JOIN product_m AS b ON a.pcode = b.code";
			sSql += " AND a.pt_kcode='" + GMod.CnvSQLData(this.m_PlayAutoKey, false) + "'";
			// Opens two parentheses: one for the whole OR group and one for the main-product match
			// on master code, name and option.
			sSql += " AND ((a.pt_pmcode='" + GMod.CnvSQLData(m_sMasterCode, false) + "'";
			sSql += " AND a.pt_pname='" + GMod.CnvSQLData(txtProdName.Text, false) + "'";
			sSql += " AND a.pt_opname='" + GMod.CnvSQLData(txtOption.Text, false) + "'";
			sSql += ")";
			// Marker rows added by LoadDataTable become an IN list; for "Bag" and "Case" this
			// appends OR (a.pt_pmcode=marker AND a.pt_pname IN ('Bag','Case')).
			DataRow[] dr = m_dtTable.Select("mastercode='추가구매상품'");
			if (dr.Length > 0)
			{
				sSql += " OR (a.pt_pmcode='추가구매상품' AND a.pt_pname IN (";
			}
			for (int i = 0; i < dr.Length; i++)
			{
				sSql += "'" + GMod.CnvSQLData(dr[i]["prodname"].ToString(), false) + "',";
			}
			if (dr.Length > 0)
			{
				// Removes the comma left after the last name before the IN list and its group are
				// closed.
				sSql = sSql.TrimEnd(',');
				sSql += "))";
			}
			// Closes the outer group opened together with the main-product match.
			sSql += ")";

			return sSql;
		}

		private void fbMapPcode_AfterFind(object sender, bool succ)
		{
		}
		#endregion
	}
}
