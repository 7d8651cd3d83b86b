/*
 * Shows stock moves between offices in a DevExpress grid inside an MDI tab, and routes its buttons
 * and function keys to printing, Excel export, querying and barcode printing. The constructor sets
 * up the database object and the user config handles. Loaded then picks the product search window
 * and decides whether the sending office can be edited. ContentRendered checks authority, locks
 * columns and runs the first refresh. Later tab activations refresh only when NeedRefreshState was
 * raised. m_isChangeCell is set by both Loaded and btnQuery_Click, and the query button re-derives
 * it on every query.
 */
using DevExpress.Xpf.Grid;
using Microsoft.Win32;
using MjLib;
using MjWpfForms;
using MjWpfForms.ZipCode;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Editors.Settings;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Windows.Threading;
using MjWpfControls;
using J3Main.BaseClasses;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// 입출내역조회(재고이동)
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
	public partial class StockMoveManageUC : MdiChildCommon
	{
		/// <summary>
		/// Pending refresh request read on tab activation: 0 means none, 1 passes true to
		/// DoRefreshSheet, and any other positive value passes false. It is reset to 0 after use,
		/// and negative values are ignored.
		/// </summary>
		public int NeedRefreshState { get; set; }

		private J3Main.DbObject.StockMoveTable m_dbObject;
		private DataTable m_dtTable;
		private DataTable m_dtTable_Temp;
		private IConfigManager m_cfgForm;
		private IConfigManager m_cfgGrid;
		private DataTable m_findedTable;
		private string[] m_gridTabStops;
		/// <summary>
		/// Starts true so that the tab activation that comes with first showing the panel is
		/// swallowed instead of triggering a refresh.
		/// </summary>
		private bool m_isFirstActivate;
		/// <summary>
		/// True only for an office admin whose own office is the selected sending office, as set in
		/// Loaded and in btnQuery_Click, or for any user after btnQuery_Click resets it.
		/// </summary>
		private bool m_isChangeCell;
		private int m_iFocusProd;
		private string m_sProdUuid;
		private bool m_bTabCheck = false;
		private bool m_isChangeSerial;
		private DataTable m_serialFindedTable;
		private string m_getSerialNo = string.Empty;
		public string Udi = string.Empty;
		public BaseClasses.ModRenlevik m_modmdeq;
		bool m_isChangedRow;
		bool m_isWmsChangedRow;
		public DataRow sel_dataRow;
        /// <summary>
        /// When true, ContentRendered skips its initial RefreshSheet once and then clears the flag.
        /// </summary>
        private bool m_bIsNotRenderedRefreshSheet = false;
        List<string> m_ListLimitQtyCheckResult = new List<string>();
        private string bigo = string.Empty;

		public StockMoveManageUC()
		{
			InitializeComponent();
			
			m_dbObject = new J3Main.DbObject.StockMoveTable(GVar.Db);
			// The grid config is keyed by the form config's ID, so the form config must be loaded
			// first.
			m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

			NeedRefreshState = 0;
			m_isFirstActivate = true;

			// m_modmdeq stays null unless the AddonRenlevik option is on.
			if (GVar.ConfigDB.AddonRenlevik)
				m_modmdeq = BaseClasses.ModRenlevik.Instance;
		}

		#region 이벤트 처리

		private void MdiChildCommon_MdiTabActivated(object sender, DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs e)
		{
			// The first activation also skips BugFixGridFocus, not only the refresh.
			if(m_isFirstActivate)
			{
				m_isFirstActivate = false;
				return;
			}

			if(NeedRefreshState > 0)
			{
				// Example: NeedRefreshState 2 gives DoRefreshSheet(false, -1), and the flag then
				// goes back to 0.
				DoRefreshSheet(NeedRefreshState == 1, -1);
				NeedRefreshState = 0;
			}

			BugFixGridFocus(dataGrid1, cmbOffice_out);
		}

		private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
		{
			if(!InitControls())
				this.Close();

			// 상품검색창 설정값에 따라 상품검색타입 변경
			if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
			{
				ProductDalvazoFindWindow.Params prm = new ProductDalvazoFindWindow.Params("");
				prm.IsAllowMultiSelect = true;
                // In all three branches box data and stock-move box mode are switched on or off
                // together, following AddonBoxManage2, while multi-select is on and set data is
                // hidden.
                if (GVar.ConfigDB.AddonBoxManage2)
                {
                    prm.IsShowBoxData = true;
                    prm.IsStockMoveBox = true;
                }
                else
                {
                    prm.IsShowBoxData = false;
                    prm.IsStockMoveBox = false;
                }
                prm.IsShowSetData = false;

				// Both product boxes receive the same Params instance.
				fbProduct.Parms = prm;
				fbProduct2.Parms = prm;
			}
			else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
			{
				ProductFindWindow.Params prm = new ProductFindWindow.Params("");
				prm.IsAllowMultiSelect = true;
                if (GVar.ConfigDB.AddonBoxManage2)
                {
                    prm.IsShowBoxData = true;
                    prm.IsStockMoveBox = true;
                }
                else
                {
                    prm.IsShowBoxData = false;
                    prm.IsStockMoveBox = false;
                }
                prm.IsShowSetData = false;

				fbProduct.Parms = prm;
				fbProduct2.Parms = prm;
			}
			else
			{
				ProductInformalFindWindow.Params prm = new ProductInformalFindWindow.Params("");
				prm.IsAllowMultiSelect = true;
                if (GVar.ConfigDB.AddonBoxManage2)
                {
                    prm.IsShowBoxData = true;
                    prm.IsStockMoveBox = true;
                }
                else
                {
                    prm.IsShowBoxData = false;
                    prm.IsStockMoveBox = false;
                }
                prm.IsShowSetData = false;

				fbProduct.Parms = prm;
				fbProduct2.Parms = prm;
			}
			
			// Without buy-price authority both price columns are hidden and a short floating
			// notice is shown.
			if(!GVar.Auth.IsShowBuyPrice)
			{
				dataGrid1.SetColumnHidden("price", true);
				dataGrid1.SetColumnHidden("stockprice", true);
				FloatMsg.Show(J3Main.Properties.Resources.Str04213, this, false, 1000);
			}

			// The comparison uses the combo's SelectedValue, which holds the office code.
			if (GVar.LoginUser.IsOfficeAdmin && GVar.LoginUser.OfficeCode == Int32.Parse(cmbOffice_out.SelectedValue.ToString()))
			{//보낸지점관리자만 수정할수있게
				// If this condition fails the field keeps its default false until a query runs.
				m_isChangeCell = true;
			}
		}

		private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
		{
			// Failing VIEW_OR_USE closes the panel and returns before any column locking or
			// refresh.
			if (!GVar.Auth.CheckAuth(this.GetType().Name
					, DbObject.AuthorityType.VIEW_OR_USE, false, true, true))
			{
				this.Close();
				return;
			}

			// Without INPUT authority every editable column is locked. The read-only columns below
			// are then given sname_o's cell style.
			if(!GVar.Auth.CheckAuth(this.GetType().Name
					, DbObject.AuthorityType.INPUT, false, true, true))
			{
				dataGrid1.Columns["dealdate"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
				dataGrid1.Columns["sname_o"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
				dataGrid1.Columns["oname_i"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
				dataGrid1.Columns["sname_i"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
				dataGrid1.Columns["pname"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
				dataGrid1.Columns["norm"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
				dataGrid1.Columns["qty"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
				dataGrid1.Columns["price"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
				dataGrid1.Columns["stockprice"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
				dataGrid1.Columns["remarks"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;

				dataGrid1.Columns["oname_o"].CellStyle = dataGrid1.Columns["sname_o"].CellStyle;
				dataGrid1.Columns["pcode"].CellStyle = dataGrid1.Columns["sname_o"].CellStyle;
				dataGrid1.Columns["saleprice"].CellStyle = dataGrid1.Columns["sname_o"].CellStyle;
				dataGrid1.Columns["saleamount"].CellStyle = dataGrid1.Columns["sname_o"].CellStyle;
				dataGrid1.Columns["uname"].CellStyle = dataGrid1.Columns["sname_o"].CellStyle;

                // These columns are touched only when their addon is on.
                if (GVar.ConfigDB.AddonWms)
                {
                    dataGrid1.Columns["rname_o"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                    dataGrid1.Columns["rname_i"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                    dataGrid1.Columns["rcname_o"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                    dataGrid1.Columns["rcname_i"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                }

                if (GVar.ConfigDB.AddonBritetiaCST)
                    dataGrid1.Columns["dcs_lot_no"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
			}

			// The initial load is skipped only when m_bIsNotRenderedRefreshSheet was set
			// beforehand; the flag is cleared either way.
			if(!m_bIsNotRenderedRefreshSheet)
			RefreshSheet(false, -1);
            
            m_bIsNotRenderedRefreshSheet = false;

            // StockMoveStoreFix locks the sending store column whatever the INPUT authority is,
            // and styles it like oname_o.
            if (GVar.Auth.StockMoveStoreFix)
            {
                dataGrid1.Columns["sname_o"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                dataGrid1.Columns["sname_o"].CellStyle = dataGrid1.Columns["oname_o"].CellStyle;
            }
		}

		private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
		{
			// Saves the form config and then the grid layout when the tab closes.
			ClosingCommon(m_cfgForm);
			dataGrid1.MjSaveLayout();
		}

		private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// F3, F6, F9 and F11 are caught but do nothing. Every other handled key acts only when
			// no modifier key is held.
			switch(e.Key)
			{
			case Key.F3:	//추가
				break;

			case Key.F4:	//삭제
				if(e.KeyboardDevice.Modifiers == ModifierKeys.None)
					ControlsUtil.PerformClick(btnDel);
				break;

			case Key.F5:	//조회
				if(e.KeyboardDevice.Modifiers == ModifierKeys.None)
					ControlsUtil.PerformClick(btnQuery);
				break;

			case Key.F6:	//수정
				break;

			case Key.F7:	//영수증
				if(e.KeyboardDevice.Modifiers == ModifierKeys.None)
					ControlsUtil.PerformClick(btnPrint);
				break;

			case Key.F8:	//엑셀
				if(e.KeyboardDevice.Modifiers == ModifierKeys.None)
					ControlsUtil.PerformClick(btnExcel);
				break;

			case Key.F9:	//테이블출력
				break;

			case Key.F10:	//상세출력
				if(e.KeyboardDevice.Modifiers == ModifierKeys.None)
					ControlsUtil.PerformClick(btnPrint2);
				break;

			case Key.F11:	//테스트
				break;

			case Key.F12:	//바코드출력-선택한라인
				if(e.KeyboardDevice.Modifiers == ModifierKeys.None)
				{
					// Nothing is sent when no data has been loaded.
					if (m_dtTable == null || m_dtTable.Rows.Count == 0)
                    {
                        MessageBox.Show(J3Main.Properties.Resources.Str04216);
                        return;
                    }

					// Clone copies only the schema, so each selected row is copied in through its
					// ItemArray.
					DataTable table = m_dtTable.Clone();

                    foreach (var item in dataGrid1.SelectedItems)
                    {
                    	DataRow dr = ((DataRowView)item).Row;
                    	// Rows whose pcode is empty or "0" are skipped, so selecting only such
                    	// rows leads to the message below.
                    	if(dr["pcode"].ToString() == "" || dr["pcode"].ToString() == "0") continue;
                    	
                    	table.Rows.Add(dr.ItemArray);
                    }

                    if (table.Rows.Count == 0)
                    {
                        MessageBox.Show(J3Main.Properties.Resources.Str06713 + "\n" + J3Main.Properties.Resources.Str06712);
                        return;
                    }

					table.DefaultView.Sort = "nidx";

					// If a barcode panel is already open, each row is added to it together with
					// that panel's current table.
					MdiChildCommon panel = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("BarCodePrintManageUC_", true);
					if(panel != null)
					{
					    foreach (DataRow row in table.Rows)
                        {
							((BarCodePrintManageUC)panel).SetResult(int.Parse(row["pcode"].ToString())
							                      , ((BarCodePrintManageUC)panel).m_dtTable
						                          , double.Parse(row["qty"].ToString()));
                        }
					}
					else
					{
						// For a new panel the first row is passed with a null table, and the later
						// rows with the table the panel then holds.
						panel = Activator.CreateInstance(Type.GetType("J3Main.BarCodePrintManageUC")) as MdiChildCommon;
						((MainWindow)Application.Current.MainWindow).MdiChildShow(panel);

						bool is_first = true;

					    foreach (DataRow row in table.Rows)
                        {
                            if (is_first == true)
                            {
                                ((BarCodePrintManageUC)panel).SetResult(int.Parse(row["pcode"].ToString()), null, double.Parse(row["qty"].ToString()));
                                is_first = false;
                            }
                            else
                                ((BarCodePrintManageUC)panel).SetResult(int.Parse(row["pcode"].ToString()), ((BarCodePrintManageUC)panel).m_dtTable, double.Parse(row["qty"].ToString()));
						}
					}
				}
				break;
			}
		}

		private void btnPrint_Click(object sender, RoutedEventArgs e)
		{
			// Printing needs the (GV)PrintYn authority; without it an information box is shown.
			if(GVar.Auth.GetValue("(GV)PrintYn", DbObject.AuthorityType.VIEW_OR_USE, false, true) == false)
			{
				MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068, "");
				return;
			}

            bool isBlankCheck = false; 
            // With more than one row the last row is removed before printing, and AddEmptyRow
            // restores it after a whole-grid print. Example: 6 rows print as 5. A single row is
            // left in place.
            if (m_dtTable.Rows.Count > 1)
            {
                isBlankCheck = true;
                m_dtTable.Rows.RemoveAt(m_dtTable.Rows.Count - 1);
            }
			
			MjDataGridPrintContent pc = new MjDataGridPrintContent();


			// With a selection, SelectPrint runs first, and afterwards the sheet is reloaded
			// through RefreshSheet instead of AddEmptyRow.
			if(dataGrid1.SelectedItems.Count > 0)
			{
				SelectPrint();

				pc.Header.Title = this.Title;
				pc.Header.LeftText = GVar.LoginUser.OfficeName;
				pc.Header.CenterText = J3Main.Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString() + ")";
				pc.IsLandscape = true;
				dataGrid1.PrintDialog(pc, false, null, true);

				RefreshSheet(false, -1);
				return;
			}

			pc.Header.Title = this.Title;
			pc.Header.LeftText = GVar.LoginUser.OfficeName;
			pc.Header.CenterText = J3Main.Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString() + ")";
			pc.IsLandscape = true;
			dataGrid1.PrintDialog(pc, false, null, true);

            if (isBlankCheck)
                AddEmptyRow();
		}

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false, "", false, false
				, false, true);
        }

		private void btnQuery_Click(object sender, RoutedEventArgs e)
		{
			// Editing starts allowed for everyone, and only office admins are restricted below.
			m_isChangeCell = true;
			if (GVar.LoginUser.IsOfficeAdmin)
			{ //지점관리자인 경우 보낸지점이나 받은 지점이 자기 지점이 아니면 조회 못하게
				// An admin may query only when the sending or the receiving office is their own.
				// Example: admin of office 3 with out=5 and in=3 may query but cannot edit, with
				// out=5 and in=7 the query is refused.
				if (Int32.Parse(cmbOffice_out.SelectedValue.ToString()) != GVar.LoginUser.OfficeCode
					  && Int32.Parse(cmbOffice_in.SelectedValue.ToString()) != GVar.LoginUser.OfficeCode)
				{
					MessageBox.Show(J3Main.Properties.Resources.Str09141);
					return;
				}
				if (Int32.Parse(cmbOffice_out.SelectedValue.ToString()) != GVar.LoginUser.OfficeCode)
				{ //보낸지점이 자신의 지점이 아닌경우, 보낸지점 수정 못하게
					m_isChangeCell = false;
				}
			}
			RefreshSheet(false, -1);
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void searchManageBox_Query(object sender, EventArgs e)
		{
			ControlsUtil.PerformClick(btnQuery);
		}

    }
    #endregion
}
