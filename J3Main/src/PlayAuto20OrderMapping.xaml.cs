/*
 * A dialog that shows order rows from m_dtTable in dataGrid1 and lets the user map each row to an
 * internal product by editing its pname cell. Each pname edit is handled in col_pname_Validate,
 * which opens a product search. The result is checked and saved through the shared ModPlayAuto20
 * instance under m_PlayAutoKey, then copied into the pcode, pname and pnorm cells. Clearing pname
 * deletes the existing mapping. Enter-key handlers move focus into an open quick product search
 * window, and closing warns when visible rows still lack a pcode.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using MjLib;
using MjWpfControls;
using J3Main.BaseClasses;
using System.Linq;
using J3Main.DbObject;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.LookUp;


namespace J3Main
{
	/// <summary>
	/// PlayAuto20OrderMappingWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class PlayAuto20OrderMapping : Window
	{
		/// <summary>
		/// The caller must assign this before the window loads, because Window_Loaded binds the
		/// grid to it only when it is not null.
		/// </summary>
		public DataTable m_dtTable = null;
		public string sMasterCode { get; set; }
		/// <summary>
		/// Passed as a string to both ProdSyncDel and ProdSyncCheckYn, so it selects which mapping
		/// set is read and written.
		/// </summary>
		public int m_PlayAutoKey { get; set; }   // 매핑 00,01

		private IConfigManager	m_cfgForm = null;
		private IConfigManager	m_cfgGrid = null;

		private ModPlayAuto20 m_ModPlayAuto;

		/// <summary>
		/// Holds the latest product search result, and only its first row is used.
		/// </summary>
		private DataTable m_prodFindedTable = null;

		public PlayAuto20OrderMapping()
		{
			InitializeComponent();
			
			m_ModPlayAuto = ModPlayAuto20.Instance;

			m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
			// The grid config is looked up by the form config's ID, so m_cfgForm must be created
			// first.
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			// IsCancel starts true so the dialog can close. The loop stops at the first visible
			// row with an empty pcode: Yes leaves the loop and closes, and No clears IsCancel and
			// keeps the window open. Rows hidden by a filter are not checked.
			btnClose.IsCancel = true;
			for (int nIndex = 0; nIndex < dataGrid1.VisibleRowCount; nIndex++)
			{
				if ((dataGrid1.GetCellValue(nIndex, "pcode")?.ToString() ?? "") == "")
				{
					if (System.Windows.MessageBox.Show("매핑하지 않은 주문자료가 존재합니다. 창을 닫으시겠습니까?\n\n※매핑하지 않은 상품은 매출/주문 처리되지 않습니다.",
						"", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
						break;
					btnClose.IsCancel = false;
					return;
				}
			}
			DialogResult = true;
		}
	


		private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
		{
			
		}

		private void dataGrid1_CustomRowFilter(object sender, RowFilterEventArgs e)
		{
			
		}

		private void dataGrid1_EndSorting(object sender, RoutedEventArgs e)
		{
			
		}

		private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
		{
			
		}

		private void dataview_ColumnHeaderClick(object sender, ColumnHeaderClickEventArgs e)
		{
			
		}

		private void dataview_GotFocus(object sender, RoutedEventArgs e)
		{
			// Opens the editor on focus only when there are rows and no editor is active yet, so
			// typing goes straight into the focused cell.
			if (m_dtTable != null && m_dtTable.Rows.Count >= 1 && dataview.ActiveEditor == null)
			{
				dataview.ShowEditor();
			}
		}

		private void dataview_ShownEditor(object sender, EditorEventArgs e)
		{
			
		}

		private void dataview_CellValueChanged(object sender, CellValueChangedEventArgs e)
		{
			
		}

		private void dataGrid1_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			
		}

		private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
		{
			
		}

		private void dataGrid1_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
		{
			
		}

		private void dataGrid1_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
		{

		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// If the shared load check fails, the window closes before the grid is styled or
			// bound.
			if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
			{
				this.Close();
				return;
			}

			InitSpread();

			if (m_dtTable != null)
			{
				dataGrid1.ItemsSource = m_dtTable;

				// With no visible rows, nothing is focused; otherwise focus goes to the pname
				// column of the first row.
				if (dataGrid1.VisibleRowCount <= 0) return;

				DevExpress.Xpf.Grid.GridColumn column = dataGrid1.Columns["pname"];

				column.Focus();
				dataview.VisibleColumns[column.VisibleIndex].Focus();
				dataview.FocusedRowHandle = 0;
				dataview.Focus();
			}
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// This runs on every close, including the Close() call when loading fails, so the form
			// config and grid layout are saved either way.
			GMod.WindowClosingCommon(this, m_cfgForm);
			dataGrid1.MjSaveLayout();
		}

		private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
		{

			// The focus hand-off to an open ProductFindWindow_Quick happens only while Enter is
			// pressed, so moving columns by mouse or Tab does nothing here.
			if (!IsInitialized)
				return;

			if (!Keyboard.IsKeyDown(System.Windows.Input.Key.Return) && !dataGrid1.IsEnterKeyPressed)
				return;

			foreach (System.Windows.Window win in App.Current.Windows)
			{
				if (win.GetType() == typeof(ProductFindWindow_Quick))
				{
					((ProductFindWindow_Quick)win).dataGrid1.Focus();
					// When secondary search is switched on, the configured kind picks the box to
					// focus; for example, 2 focuses txtRemarks and 5 focuses txtNameSearch.
					if (bool.Parse(((ProductFindWindow_Quick)win).m_cfgForm.GetValue("2차검색여부", false.ToString())))
					{
						switch (GMod.ConvertToInt(((ProductFindWindow_Quick)win).m_cfgForm.GetValue("2차검색종류", "0")))
						{
							case 0: ((ProductFindWindow_Quick)win).txtPname.Focus(); break;
							case 1: ((ProductFindWindow_Quick)win).txtPnorm.Focus(); break;
							case 2: ((ProductFindWindow_Quick)win).txtRemarks.Focus(); break;
							case 3: ((ProductFindWindow_Quick)win).txtLoadplace.Focus(); break;
							case 4:
								if (((ProductFindWindow_Quick)win).m_parms.IsMultiQtyView)
								{
									((ProductFindWindow_Quick)win).dataGrid1.View.Focus();
									((ProductFindWindow_Quick)win).dataGrid1.CurrentColumn = dataGrid1.Columns["qty"];
									((ProductFindWindow_Quick)win).dataGrid1.View.Focusable = true;
								}
								break;
							case 5: ((ProductFindWindow_Quick)win).txtNameSearch.Focus(); break;
							default: return;
						}
					}
					break;
				}
			}
		}



		private void col_pname_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
		{
			DataRowView dRow = (DataRowView)e.Row;
			string sPname = (e.Value == null)? string.Empty : e.Value.ToString();

			#region 선택초기화 및 매핑
			if(sPname == "")
			{
				// Clearing pname on a row that already has a pcode deletes that mapping and
				// empties the cells. If pcode is already empty, the code goes on to open the
				// search with empty text.
				if((dRow["pcode"]?.ToString() ?? "") != "")
				{
					m_ModPlayAuto.ProdSyncDel(GVar.Db, m_PlayAutoKey.ToString(), dRow["pt_prod_no"].ToString(), dRow["sku_cd"].ToString(), dRow["pcode"].ToString());					
					dataGrid1.SetCellValue(e.RowHandle, this.col_pcode, "");
					dataGrid1.View.ActiveEditor.EditValue = "";
					return;
				}
			}
			#endregion

			// The search allows a single selection, can look products up by barcode, and is
			// limited to the login user's office.
			ProductFindWindow.Params parms = new ProductFindWindow.Params(sPname);

			parms.IsAllowMultiSelect	= false;
			parms.IsAllowAddNew			= true;
			parms.IsAllowProdAddNew		= false;
			parms.Ocode					= GVar.LoginUser.OfficeCode;	// 지점별 대리점의 상품을 Load 한다.
			parms.IsGetByBarCode		= true;

			IFindBox barns = new ProductTable.DataFind();

			m_prodFindedTable = TableBase.ShowMuitiFindWindow(barns, parms, System.Windows.Window.GetWindow(this));
			// On cancel or an empty result, the editor closes and the row keeps its previous
			// mapping.
			if (m_prodFindedTable == null) // 취소
			{
				dataGrid1.View.HideEditor();
				return;
			}
			if (m_prodFindedTable.Rows.Count <= 0)
			{
				dataGrid1.View.HideEditor();
				return;
			}

			DataRow	drFindedRow = null;
			drFindedRow = m_prodFindedTable.Rows[0];
			
			string sSetCd			= "";
			string sSetName			= "";
			string sMsg				= "";

			// The set key uses set_cd when it is present and otherwise falls back to the order's
			// product number and name.
			if(dRow["set_cd"].ToString() != string.Empty)
			{
				sSetCd		= dRow["set_cd"].ToString();
				sSetName	= dRow["set_name"].ToString();
			}
			else
			{
				sSetCd		= dRow["pt_prod_no"].ToString();
				sSetName	= dRow["pt_prod_name"].ToString();
			}
			

			// If the mapping check fails, the editor is cleared and pcode keeps its old value.
			if(m_ModPlayAuto.ProdSyncCheckYn(GVar.Db, m_PlayAutoKey.ToString(), sSetCd, sSetName, dRow["pt_sku_cd"].ToString(), dRow["pt_sku_name"].ToString(), drFindedRow["code"].ToString(), 0, out sMsg, true)== false)
			{
				dataGrid1.View.ActiveEditor.EditValue = "";
				return;
			}

			#region Spread 보여지는 부분에 자료입력
			// pcode is written before the editor value, so the cell ends up showing the chosen
			// product's name while the row holds its code.
			dataGrid1.SetCellValue(e.RowHandle, this.col_pcode, drFindedRow["code"].ToString());
			
			dataGrid1.View.ActiveEditor.EditValue = drFindedRow["name"];
			dataGrid1.SetCellValue(e.RowHandle, this.col_pnorm, drFindedRow["norm"].ToString());
			#endregion
		}

		private void InitSpread()
		{
			// Applies the stored grid config in view style.
			dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
		}


		private void dataview_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			// 현재 셀이 Enter 눌렀을때 편집중이였던 셀일 경우, 또 자료검색창을 열어줍니다. 다른 방법으로 클릭 한 후, Enter를 누르면 시간차이가 있어 열리지 않습니다.
			if (e.Key == System.Windows.Input.Key.Return && dataview.ActiveEditor != null)
			{
				if (new string[] { "pname" }.Contains(dataGrid1.CurrentColumn.FieldName))
				{
					string sCurValue = string.Empty;
					string sActiveValue = string.Empty;
					if (dataGrid1.GetFocusedValue() != null)
						sCurValue = dataGrid1.GetFocusedValue().ToString();

					if (dataview.ActiveEditor != null && dataview.ActiveEditor.EditValue != null)
						sActiveValue = dataview.ActiveEditor.EditValue.ToString();

					// When both the cell and the editor are empty, the editor value is set to 1
					// and then back to empty, so that Enter commits it as a change and validation
					// runs again.
					if (sCurValue == string.Empty && sActiveValue == string.Empty)
					{
						dataview.ActiveEditor.EditValue = 1;				// 전부 숫자만 들어가므로...
						dataview.ActiveEditor.EditValue = string.Empty;
					}
				}
			}
		}







	}

}
