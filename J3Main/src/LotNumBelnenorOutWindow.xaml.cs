/*
 * Assigns lot stock to one material issue line, identified by midx/seq/wseq, and records each
 * assignment in makeord_belnenor_lot. When the window is first drawn it loads three things: a
 * one-row header whose qty becomes m_MainQty, the lot_stock rows with positive c_qty for the same
 * product and codes, and the lots already assigned. Stock is assigned by auto-adding the selected
 * stock rows or by typing a quantity into a stock row's sale_qty cell. Assigned rows are removed
 * with the delete button or F4. Each successful change goes through DbObject.LotStockTable,
 * reloads both grids and sets m_bChangeYn, which the window later returns as DialogResult true.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.Modules;

namespace J3Main
{
	public partial class LotNumBelnenorOutWindow : Window
	{
		#region 멤버필드
		/// <summary>
		/// m_cfgForm is read first because the grid config at construction is keyed by its ID.
		/// </summary>
		private IConfigManager m_cfgForm;				// 폼 설정
		private IConfigManager m_cfgGrid;				// 리스트 설정
		/// <summary>
		/// Holds the lots already assigned, keyed by lot_seq. The sum of their qty, subtracted from
		/// m_MainQty, gives the quantity still open.
		/// </summary>
		private DataTable m_dtTable;					// 주 데이터테이블
		/// <summary>
		/// Holds the available stock rows, keyed by midx. The sale_qty column of this table is the
		/// editable entry cell.
		/// </summary>
		private DataTable m_dtTable_Base;					// 배치 테이블
		/// <summary>
		/// Must hold exactly one row. Both the allocation methods pass Rows[0] as the header record
		/// to InsertMakeProduct.
		/// </summary>
		private DataTable m_dtTable_Head;				// 상단테이블

		/// <summary>
		/// These three keys are concatenated into every header, assignment and stock query.
		/// </summary>
		private int m_iMidx;							// 주데이타 midx
		private int m_iSeq;								// 주데이타 seq
		private int m_iWseq;							// 주데이타 wseq

		private string m_sTableName;					// 주 테이블명
		private string m_sSubMastName;					// 주문 마스터 테이블명
		private string m_sSubDetName;					// 주문 상세 테이블명
		private string m_sSubWseqName;					// 주문 불출 테이블명

		/// <summary>
		/// Set only after a successful add or delete. btnSelect_Click and Window_Closing turn it
		/// into DialogResult true.
		/// </summary>
		private bool m_bChangeYn;						// 자료 수정여부
		/// <summary>
		/// Comes from the header's qty. Total assigned quantity is checked against it.
		/// </summary>
		private double m_MainQty;						// 원재료 불출 수량
		#endregion

		#region 생성자, 소멸자
		/// <summary>
		/// _iWseq defaults to -1 and is put into the queries unchanged, so the header must match
		/// that exact value.
		/// </summary>
		public LotNumBelnenorOutWindow(int _iMidx, int _iSeq, int _iWseq = -1)
		{
			this.InitializeComponent();

			m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

			m_iMidx = _iMidx;
			m_iSeq = _iSeq;
			m_iWseq = _iWseq;
			m_dtTable = null;
			m_dtTable_Base = null;
			m_dtTable_Head = null;
			m_MainQty = 0;

			m_sTableName = "makeord_belnenor_lot";
			m_sSubMastName = "sale_ord_m";
			m_sSubDetName = "sale_ord_d";
			m_sSubWseqName = "makeord_belnenor_w";
		}
		#endregion

		//==========================================================================================
		#region 폼 이벤트
		
		/// <summary>
		/// 폼로드시 이벤트
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// If the common load step fails, the window closes before the grids are styled.
			if (!GMod.WindowLoadedCommon(this, m_cfgForm))
			{
				this.Close();
				return;
			}

			InitSpread();
		}

		private void InitSpread()
		{
			dataGrid_Base.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);
			// Quantity columns use the configured number of decimal places.
			dataGrid_Base.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);

			dataGrid.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);
			dataGrid.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
		}

		/// <summary>
		/// 폼종료시 이벤트
		/// </summary>
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			GMod.WindowClosingCommon(this, m_cfgForm);
			// Both grids save their own layout on close.
			dataGrid_Base.MjSaveLayout();
			dataGrid.MjSaveLayout();

			if (m_bChangeYn)
				this.DialogResult = true;
		}

		#endregion

		//==========================================================================================
		#region 버튼 클릭 이벤트
		/// <summary>
		/// 단축키 처리
		/// </summary>
		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// F4 with no modifier goes through btnDel, so the same validation and confirmation run
			// as with a mouse click.
			if (e.Key == Key.F4 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
			{
				ControlsUtil.PerformClick(btnDel);
				e.Handled = true;
			}
		}

		/// <summary>
		/// 선택버튼
		/// </summary>
		private void btnSelect_Click(object sender, RoutedEventArgs e)
		{
			if (m_bChangeYn)
				this.DialogResult = true;
			else
				this.DialogResult = false;
		}
		#endregion

		//==========================================================================================
		#region 화면 로드

		/// <summary>
		/// 전체 데이터 조회
		/// </summary>
		private void Window_ContentRendered(object sender, EventArgs e)
		{
			// Loading starts after the first render, under a wait cursor that every exit path
			// resets.
			this.Cursor = Cursors.Wait;

			RefreshSheet_Head();

			// RefreshSheet_Head has already shown the message and called Close on failure. This
			// check only stops the remaining queries from running.
			if (m_dtTable_Head == null || m_dtTable_Head.Rows.Count != 1)
			{
				this.Cursor = Cursors.Arrow;
				return;
			}

			dck_Main.Visibility = Visibility.Visible;
			// compname arrives preformatted by the query as "[code1] comp_name".
			lab_custname.Content = m_dtTable_Head.Rows[0]["compname"].ToString();

			// The stock grid loads first. RefreshSheet runs last so the focus ends on the
			// assignment grid.
			RefreshSheet_Base();
			RefreshSheet();

			this.Cursor = Cursors.Arrow;
		}

		/// <summary>
		/// 상단 조회
		/// </summary>
		private void RefreshSheet_Head()
		{
			string sQuery = string.Empty;

			// Joins order master, order detail, issue line, customer and product. For example,
			// keys 10, 2, 1 produce "w.midx = 10 AND w.seq = 2 AND w.wseq = 1".
			sQuery = "SELECT";
			sQuery += " m.ocode,";
			sQuery += " CONCAT('[', c.code1, '] ', c.comp_name) AS compname,";
			sQuery += " CONCAT('[', p.code1, '] ', p.name) AS pname, w.pcode, p.set_yn, w.qty, w.midx, w.seq, w.wseq";
			sQuery += " FROM " + m_sSubMastName + " AS m";
			sQuery += " INNER JOIN " + m_sSubDetName + " AS d ON m.midx = d.midx";
			sQuery += " INNER JOIN " + m_sSubWseqName + " AS w ON(d.midx = w.midx AND d.seq = w.seq)";
			sQuery += " INNER JOIN customers AS c ON m.ccode = c.code";
			sQuery += " INNER JOIN product_m AS p ON w.pcode = p.code";
			sQuery += " WHERE";
			sQuery += " w.midx = " + m_iMidx.ToString();
			sQuery += " AND w.seq = " + m_iSeq.ToString();
			sQuery += " AND w.wseq = " + m_iWseq.ToString();

			if (m_dtTable_Head != null)
				m_dtTable_Head.Dispose();

			m_dtTable_Head = GVar.Db.GetDataTable(sQuery);

			if (m_dtTable_Head != null && m_dtTable_Head.Rows.Count == 1)
			{
				// The direct cast requires the qty column to come back as a double. Any other
				// boxed type throws InvalidCastException.
				m_MainQty = (double)m_dtTable_Head.Rows[0]["qty"];
			}
			else
			{
				MessageBox.Show("필요한 자료를 가져오는 실패하였습니다.", "확인");
				this.Close();
			}
		}


		/// <summary>
		/// 전체 조회
		/// </summary>
		private void RefreshSheet()
		{
			string sQuery = string.Empty;

			sQuery = "SELECT";
			sQuery += " a.midx, a.seq, a.wseq,";
			sQuery += " a.pcode, a.lot_seq,";
			sQuery += " a.lot_num, a.lot_num_real, a.qty,";
			sQuery += " a.lot_midx, a.data_created,";
			sQuery += " p.code1 AS pcode1, p.name AS pname, p.norm AS pnorm";
			sQuery += " FROM " + m_sTableName + " AS a";
			sQuery += " INNER JOIN product_m AS p ON a.pcode = p.code";
			sQuery += " WHERE";
			sQuery += " a.midx = " + m_iMidx.ToString();
			sQuery += " AND a.seq = " + m_iSeq.ToString();
			sQuery += " AND a.wseq = " + m_iWseq.ToString();
			sQuery += " ORDER BY a.lot_seq";


			if (m_dtTable != null)
				m_dtTable.Dispose();

			m_dtTable = GVar.Db.GetDataTable(sQuery);

			// lot_seq is the row key that DeleteMakeLot later receives together with midx, seq and
			// wseq.
			GVar.Db.CreateTablePrimaryKey(m_dtTable, "lot_seq");

			dataGrid.ItemsSource = m_dtTable;
			dataGrid.View.Focus();
		}

		/// <summary>
		/// 배치 재고 조회
		/// </summary>
		private void RefreshSheet_Base()
		{
			string sQuery = string.Empty;

			sQuery = "SELECT";
			sQuery += " a.midx,";
			sQuery += " a.dealdate, a.pcode,";
			sQuery += " a.c_qty AS qty, a.in_type, a.lot_num, a.lot_num_real,";
			sQuery += " p.name AS pname, p.norm AS pnorm, p.code1 AS pcode1";
			// sale_qty is a constant 0 in every row. It is the editable cell handled by
			// tableView_Base_CellValueChanged, and each refresh resets it to 0.
			sQuery += " , 0 as sale_qty ";
			sQuery += " FROM lot_stock AS a";
			sQuery += " INNER JOIN product_m AS p ON a.pcode = p.code";
			sQuery += " INNER JOIN";
			sQuery += " (";
			sQuery += " SELECT";
			sQuery += " m.pcode, m.ocode, m.scode";
			sQuery += " FROM " + m_sSubWseqName + " AS m";
			sQuery += " WHERE";
			sQuery += " m.midx = " + m_iMidx.ToString();
			sQuery += " AND m.seq = " + m_iSeq.ToString();
			sQuery += " AND m.Wseq = " + m_iWseq.ToString();
			// Only stock with the same pcode, ocode and scode as the issue line is listed.
			sQuery += " ) AS s ON a.pcode = s.pcode AND a.ocode = s.ocode AND a.scode = s.scode";
			sQuery += " WHERE";
			sQuery += " a.c_qty > 0";
			// This order only affects the display. AutoAddMakeLot re-queries the stock without an
			// ORDER BY.
			sQuery += " ORDER BY a.lot_num_real ASC, a.in_type, a.midx";

			if (m_dtTable_Base != null)
				m_dtTable_Base.Dispose();

			m_dtTable_Base = GVar.Db.GetDataTable(sQuery);

			GVar.Db.CreateTablePrimaryKey(m_dtTable_Base, "midx");

			dataGrid_Base.ItemsSource = m_dtTable_Base;
		}

		#endregion
		//==========================================================================================
		#region 데이터그리드 기타

		/// <summary>
		/// 커스텀 컬럼 이벤트
		/// </summary>
		private void dataGrid_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
		{
			if (e.Column == this.col_type_name)
			{
				if (e.IsGetData)
				{
					string sName = string.Empty;

					// DBNull and an empty lot_midx both produce the first label. Any other value
					// produces the second.
					if (e.GetListSourceFieldValue("lot_midx") != DBNull.Value)
					{
						if (e.GetListSourceFieldValue("lot_midx").ToString() == "")
							sName = "수동";
						else
							sName = "자동";
					}
					else
					{
						sName = "수동";
					}
					e.Value = sName;
				}
			}
		}
		#endregion

		//==========================================================================================
		#region 입고 선택 삭제

		/// <summary>
		/// 하단 그리드 선택 삭제
		/// </summary>
		private void btnDel_Click(object sender, RoutedEventArgs e)
		{
			if (!DelValidation())
				return;

			// Both grids reload only when at least one row was actually deleted.
			if (DeleteDetail() > 0)
			{
				RefreshSheet_Base();
				RefreshSheet();

				m_bChangeYn = true;
			}
		}

		/// <summary>
		/// 라인 삭제
		/// </summary>
		private int DeleteDetail()
		{
			int iDelRow = 0;
			string sCaption = Properties.Resources.Str02600;

			// Answering No clears the selection and returns 0, so the caller neither refreshes nor
			// flags a change.
			if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, dataGrid.SelectedItems.Count), sCaption) == MessageBoxResult.No)
			{
				dataGrid.UnselectAll();

				return 0;
			}

			ProgressDialog dialog = null;
			dialog = new ProgressDialog();
			// The progress maximum is the selection count. Increase runs once per row whether or
			// not that row's delete succeeded.
			dialog.Show(this.Owner, Properties.Resources.Str04026, dataGrid.SelectedItems.Count);

			foreach (DataRowView drv in dataGrid.SelectedItems)
			{
				// Only deletes that report success are counted and returned.
				if (DbObject.LotStockTable.DeleteMakeLot(GVar.Db, drv["midx"].ToString(), drv["seq"].ToString(), drv["wseq"].ToString(), drv["lot_seq"].ToString()))
					iDelRow++;

				if (dialog != null) dialog.Increase();
			}

			if (dialog != null) dialog.Close();

			if (iDelRow > 0)
			{
				MjWpfForms.FloatMsg.Show(iDelRow.ToString() + "건의 내역이 삭제되었습니다.", this);
			}
			return iDelRow;
		}

		/// <summary>
		/// 삭제 데이터 유효성검사
		/// </summary>
		private bool DelValidation()
		{
			int iChkRow = 0;

			if (m_dtTable == null)
			{
				MessageBox.Show("조회된 내역이 없습니다.", "확인");
				return false;
			}

			if (dataGrid.SelectedItems.Count == 0)
			{
				MessageBox.Show("삭제할 내역을 선택하여 주십시오.", "확인");
				return false;
			}

			// Counts the selected items as DataRowView, the same cast DeleteDetail uses.
			foreach (DataRowView drv in this.dataGrid.SelectedItems)
			{
				iChkRow++;
			}

			if (iChkRow == 0)
			{
				MessageBox.Show("삭제할 내역을 선택하여 주십시오.", "확인");
				return false;
			}

			return true;
		}

		#endregion
		//==========================================================================================
		#region 자동 등록
		/// <summary>
		/// 커스텀 컬럼 이벤트
		/// </summary>
		private void dataGrid_Base_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
		{
			if (e.Column == this.colb_type_name)
			{
				if (e.IsGetData)
				{
					string sName = string.Empty;

					if (e.GetListSourceFieldValue("in_type") != DBNull.Value)
					{
						// in_type values 1 to 4 map to labels. Any other value or DBNull leaves
						// the cell empty.
						int iType = Convert.ToInt32(e.GetListSourceFieldValue("in_type"));
						if (iType == 1)		sName = "매입";
						else if (iType == 2)	sName = "창고이동";
						else if (iType == 3)	sName = "재고조정";
						else if (iType == 4)	sName = "매출반품";
						
					}
					e.Value = sName;
				}
			}
		}

		/// <summary>
		/// 자동 등록 버튼
		/// </summary>
		private void btnAdd_Click(object sender, RoutedEventArgs e)
		{
			//자동 등록 유효성검사
			if (!isValidAdd())
				return;

			AutoAddMakeLot();
		}

		/// <summary>
		/// 자동 등록 유효성검사
		/// </summary>
		private bool isValidAdd()
		{
			if (m_dtTable_Base == null)
			{
				MessageBox.Show("추가할 자료가 없습니다.", "확인");
				return false;
			}

			if (m_dtTable_Base.Rows.Count == 0)
			{
				MessageBox.Show("추가할 자료가 없습니다.", "확인");
				return false;
			}

			if (dataGrid_Base.SelectedItems.Count == 0)
			{
				MessageBox.Show("추가할 자료를 선택하여 주십시오.", "확인");
				return false;
			}

			// The checks run in order. A header quantity of zero or less is reported before the
			// open quantity is looked at.
			if (m_MainQty <= 0)
			{
				MessageBox.Show("원재료 불출수량을 확인하세요.\n불출수량이 0이하입니다.", "확인");
				return false;
			}

			// Zero or less here means the header quantity is already fully assigned.
			if (GetPassQty() <= 0)
			{
				MessageBox.Show("불출수량 모두 추가되었습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
				return false;
			}

			return true;
		}

		/// <summary>
		/// 불출수량 중 남은 수량
		/// </summary>
		private double GetPassQty()
		{
			// For example, m_MainQty 100 with assigned rows of 30 and 45 returns 25. A null or
			// empty assignment table returns the whole m_MainQty.
			double dResult = 0;

			if(m_dtTable == null)
			{
				dResult = 0;
			}
			else if(m_dtTable.Rows.Count > 0)
			{
				dResult = Convert.ToDouble(m_dtTable.Compute("SUM(qty)", ""));
			}
			else
			{
				dResult = 0;
			}

			return (m_MainQty - dResult);
		}

		/// <summary>
		/// 자동 등록 - 제품 필요수량 입력
		/// </summary>
		private void AutoAddMakeLot()
		{
			bool bResult = false;

			string sQuery = string.Empty;
			string sDelMidx = string.Empty;

			double dPassQty = 0;
			double dOutQty = 0;

			string sPass = string.Empty;

			// dPassQty is the amount still to allocate and is reduced as each stock row is
			// consumed.
			dPassQty = GetPassQty();

			//선택한 입고내역 쿼리 가져오기
			foreach (DataRowView drv in dataGrid_Base.SelectedItems)
			{
				// Builds the midx list, for example "12,15,20", for the IN clause below.
				if (sDelMidx == "")
				{
					sDelMidx = drv["midx"].ToString();
				}
				else
				{
					sDelMidx = sDelMidx + "," + drv["midx"].ToString();
				}
			}

			sQuery = "SELECT a.* FROM lot_stock AS a";
			sQuery += " WHERE";
			sQuery += " a.midx in ( " + sDelMidx + ")";
			sQuery += " AND a.c_qty > 0";

			DataTable dt;
			dt = GVar.Db.GetDataTable(sQuery);

			// Stock is re-read from the database, so c_qty values are current rather than taken
			// from the grid.
			if (dt != null && dt.Rows.Count > 0)
			{
				sPass = " c_qty > 0";

				DataRow[] findRow = dt.Select(sPass, "");

				if (findRow.Length == 0)
				{
					MessageBox.Show("선택한 입고내역이 모두 사용되었습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
					RefreshSheet_Base();
					return;
				}

				dOutQty = 0;
				for (int i = 0; i < findRow.Length; i++)
				{
					//입고 배치넘버 체크
					string sReal = findRow[i]["lot_num_real"].ToString();

					//입고내역 재고수량 체크
					dOutQty = (double)findRow[i]["c_qty"];
					// Takes the smaller of the open quantity and the row's stock. For example,
					// with dPassQty 25 and rows of 10 and 40, it takes 10, then 15, and stops at
					// 0.
					if (dPassQty <= dOutQty)
						dOutQty = dPassQty;
					
					//재고 수량 차감
					if (DbObject.LotStockTable.DBUpdateJego(GVar.Db, findRow[i]["midx"].ToString(), (dOutQty)))
					{
						if (!DbObject.LotStockTable.InsertMakeProduct(GVar.Db, m_dtTable_Head.Rows[0], findRow[i], dOutQty))
						{
							DbObject.LotStockTable.DBUpdateJego(GVar.Db, findRow[i]["midx"].ToString(), (-1 * dOutQty));
						}

						bResult = true;
					}

					// The local copy and the open amount are reduced on every pass. Only an exact
					// 0 ends the loop early; otherwise it runs through the last row.
					findRow[i]["c_qty"] = (double)findRow[i]["c_qty"] - dOutQty;
					dt.AcceptChanges();
					dPassQty = dPassQty - dOutQty;

					if (dPassQty == 0)
						break;
				}
			}

			// bResult is set only when at least one stock deduction succeeded, and only then do
			// the grids reload and the change flag get set.
			if(bResult)
			{
				RefreshSheet_Base();
				RefreshSheet();

				m_bChangeYn = true;
			}
		}
		#endregion
		//==========================================================================================

		#region 셀에디팅

		private void dataGrid_Base_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
		{
			if (!this.IsInitialized)
				return;

			// Acts only when the column change comes from the Enter key, not from a mouse click or
			// Tab.
			if (!Keyboard.IsKeyDown(Key.Return) && !dataGrid_Base.IsEnterKeyPressed)
				return;

			// IsTabStopColumn returns true for read-only columns, so Enter skips past them to the
			// next cell.
			if (!IsTabStopColumn(e.NewColumn.FieldName))
				this.tableView_Base.MoveNextCell();
		}

		/// <summary>
		/// 읽기모드 확인
		/// </summary>
		private bool IsTabStopColumn(string _fieldName)
		{
			bool bResult = true;
			// An unknown field name returns false, so no skip happens.
			if ((this.dataGrid_Base.Columns[_fieldName]) == null)
				return false;

			// A column whose AllowEditing is explicitly True is an entry cell and is not skipped.
			if ((DevExpress.Utils.DefaultBoolean)this.dataGrid_Base.Columns[_fieldName].GetValue(DevExpress.Xpf.Grid.ColumnBase.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.True)
			{
				bResult = false;
			}
			return bResult;
		}

		/// <summary>
		/// 배치 - 수량입력
		/// </summary>
		private void tableView_Base_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
		{
			if (e.OldValue == e.Value)
				return;

			if (e.Column.FieldName == "sale_qty")
			{
				// Maps the grid row handle to a list index, then uses that index as the row
				// position in m_dtTable_Base.
				int rowIndex = dataGrid_Base.GetListIndexByRowHandle((int)e.RowHandle);
				DataRow nRow = m_dtTable_Base.Rows[rowIndex];

				// Commits a pending proposed value so ChangeSale_qty reads the number the user
				// just typed.
				if (nRow.RowState == DataRowState.Unchanged && nRow.HasVersion(DataRowVersion.Proposed))
					nRow.EndEdit();

				if (!ChangeSale_qty(nRow))
				{
					// On rejection, RejectChanges restores the row's sale_qty to its previous
					// value.
					nRow.RejectChanges();
					return;
				}
                
				// Both grids reload on success, which brings sale_qty back to 0 from the query.
				RefreshSheet_Base();
				RefreshSheet();
			}
		}
		#endregion

		/// <summary>
		/// 배치 - 수량 입력
		/// </summary>
		private bool ChangeSale_qty(DataRow _nRow)
		{
			bool bResult = false;

			// Parses the cell text. Zero or a negative entry is rejected without a message.
			double dEnter = double.Parse(_nRow["sale_qty"].ToString());
			double dSub = 0;

			string sQuery = string.Empty;
			string sDelMidx = string.Empty;

			if (dEnter <= 0)
				return false;

			if (m_MainQty <= 0)
			{
				MessageBox.Show("원재료 불출수량을 확인하세요.\n불출수량이 0이하입니다.", "확인");
				return false;
			}

			double dQty = 0;

			// Totals the assigned qty directly from m_dtTable, so that table must already be
			// loaded.
			for (int i = 0; i < m_dtTable.Rows.Count; i++)
			{
				dQty += GMod.ConvertToDouble(m_dtTable.Rows[i]["qty"]);
			}

			// For example, with m_MainQty 100 and 80 already assigned, an entry of 30 is refused
			// (110 > 100) and an entry of 20 is accepted.
			if (dEnter + dQty > m_MainQty)
			{
				MessageBox.Show("불출수량을 초과해서 등록할 수 없습니다. 수량을 확인하세요.", "확인");
				return false;
			}


			// Re-reads only the edited stock row by midx to get its current c_qty.
			sQuery = "SELECT a.* FROM lot_stock AS a";
			sQuery += " WHERE";
			sQuery += " a.midx = " + _nRow["midx"].ToString();
			sQuery += " AND a.c_qty > 0";

			DataTable dt;
			dt = GVar.Db.GetDataTable(sQuery);

			if (dt != null && dt.Rows.Count > 0)
			{
				string sPass = string.Empty;
				sPass = " c_qty > 0";

				DataRow[] findRow = dt.Select(sPass, "");

				if (findRow.Length == 0)
				{
					MessageBox.Show("선택한 입고내역이 모두 출고되었습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
					return false;
				}

				dSub = 0;
				for (int i = 0; i < findRow.Length; i++)
				{
					//입고 배치넘버 체크
					string sReal = findRow[i]["lot_num_real"].ToString();

					//입고내역 재고수량 체크
					dSub = (double)findRow[i]["c_qty"];
					// The entry is capped at the row's stock. If c_qty is 8 and the entry is 10,
					// only 8 is allocated because there is just one row.
					if (dEnter <= dSub)
						dSub = dEnter;

					//재고 수량 차감
					if (DbObject.LotStockTable.DBUpdateJego(GVar.Db, findRow[i]["midx"].ToString(), (dSub)))
					{
						if (!DbObject.LotStockTable.InsertMakeProduct(GVar.Db, m_dtTable_Head.Rows[0], findRow[i], dSub))
						{
							DbObject.LotStockTable.DBUpdateJego(GVar.Db, findRow[i]["midx"].ToString(), (-1 * dSub));
						}

						bResult = true;
					}

					findRow[i]["c_qty"] = (double)findRow[i]["c_qty"] - dSub;
					dt.AcceptChanges();
					dEnter = dEnter - dSub;

					if (dEnter == 0)
						break;
				}
			}

			if (bResult)
				m_bChangeYn = true;


			// Returns true once the checks pass, whatever the database calls reported, so the
			// caller refreshes both grids.
			return true;
		}

		private void tableView_Base_GotFocus(object sender, RoutedEventArgs e)
		{
			//데이터 1개 이면서 셀이 읽기모드일경우 셀 에디팅 모드로
			if (m_dtTable_Base != null && m_dtTable_Base.Rows.Count == 1 && tableView_Base.ActiveEditor == null)
			{
				// When only one stock row exists, its editor opens on focus so a quantity can be
				// typed straight away.
				tableView_Base.ShowEditor();
			}
		}
	}
}
