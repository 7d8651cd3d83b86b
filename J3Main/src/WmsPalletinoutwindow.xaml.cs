/*
 * A pallet-registration window for one shipment line: it loads the shipment header, lists every
 * pallet type with any record already saved for this line, and writes each edit straight to
 * packing_pallet_out. Window_ContentRendered loads the data in a fixed order: the header first,
 * then the grid rows, then pallet numbers from other shipments of the same order. Grid edits and
 * the renew button both go through Save_Pallet, which inserts or updates a row. Save_Pallet sets
 * m_bChangeYn, which the finish button turns into the dialog result.
 */
using DevExpress.Data;
using DevExpress.Xpf.Grid;
using Microsoft.Win32;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
	/// <summary>
	/// WmsPalletInOut.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class WmsPalletinoutwindow : Window
	{
		private IConfigManager m_cfgForm;
		private IConfigManager m_cfgGrid;

		/// <summary>
		/// Grid source: one row per pallet code, keyed on "code"; rows with no saved record carry
		/// midx 0 and pallet_code -1.
		/// </summary>
		private DataTable m_dtTable;
		/// <summary>
		/// Single header row for the shipment; its ocode and packingdate feed inserts and pallet
		/// numbers.
		/// </summary>
		private DataTable m_dtTable_Head;
		private DataTable m_dtTable_Pallet;
		/// <summary>
		/// Compared with sale_ord_out.ord_midx; m_iMidx_P is the sale_ord_out.midx of this shipment
		/// line.
		/// </summary>
		private int m_iMidx;
		private int m_iMidx_P;
		/// <summary>
		/// Set only after a successful save; it decides DialogResult on the finish button.
		/// </summary>
		private bool m_bChangeYn;

		public WmsPalletinoutwindow(int _iMidx, int _iMidx_P)
		{
			this.InitializeComponent();

			this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
			this.m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

			m_iMidx = _iMidx;
			m_iMidx_P = _iMidx_P;
			m_dtTable = null;
			m_dtTable_Head = null;
			m_dtTable_Pallet = null;
		}

		#region 윈도우 공통 이벤트

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// Closes the window when the shared load check fails, so InitSpread and the data load
			// never run on it.
			if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
			{
				Close();
				return;
			}

			InitSpread();
		}

		private void InitSpread()
		{
			dataGrid.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None);
			dataGrid.SetColumnTypeNumber("pallet_qty", GVar.ConfigDB.OptQtyDecNum);
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			GMod.WindowClosingCommon(this, m_cfgForm);
			dataGrid.MjSaveLayout();
		}
		#endregion

		// 완료
		private void btnSelect_Click(object sender, RoutedEventArgs e)
		{
			if (m_bChangeYn == true)
			{
				DialogResult = true;
			}
			else
			{
				DialogResult = false;
			}
		}

		// 데이터 로드
		private void Window_ContentRendered(object sender, EventArgs e)
		{
			this.Cursor = Cursors.Wait;

			RefreshSheet_Head();

			// RefreshSheet_Head has already shown a message and closed the window in this case;
			// returning here skips the grid queries.
			if (m_dtTable_Head == null || m_dtTable_Head.Rows.Count != 1)
			{
				this.Cursor = Cursors.Arrow;
				return;
			}

			this.lab_custname.Content = m_dtTable_Head.Rows[0]["compname"].ToString();
			this.lab_prodname.Content = m_dtTable_Head.Rows[0]["pname"].ToString();

			// RefreshSheet must run before RefreshSheet_Pallet, because the latter writes pallet
			// numbers into m_dtTable's rows.
			RefreshSheet();
			RefreshSheet_Pallet();

			this.Cursor = Cursors.Arrow;

        }

        #region 데이터 조회
        // 데이터 조회: 출하
        private void RefreshSheet_Head()
		{
			string sSql = string.Empty;

			sSql = "SELECT";
			sSql = sSql + " b.ocode, a.packingdate,";
			sSql = sSql + " CONCAT('[', c.code1, '] ', c.comp_name) AS compname,";
			sSql = sSql + " CONCAT('[', p.code1, '] ', a.pname) AS pname";
			sSql = sSql + " FROM sale_ord_out AS a";
			sSql = sSql + " INNER JOIN sale_ord_m AS b ON a.ord_midx = b.midx";
			sSql = sSql + " INNER JOIN customers AS c ON a.ccode = c.code";
			sSql = sSql + " INNER JOIN product_m AS p ON a.pcode = p.code";
			sSql = sSql + " WHERE";
			sSql = sSql + " a.midx = " + m_iMidx_P.ToString();

			if (m_dtTable_Head != null)
			{
                m_dtTable_Head.Dispose();
				m_dtTable_Head = null;
			}

			m_dtTable_Head = GVar.Db.GetDataTable(sSql, true);

			// Anything other than exactly one row counts as failure, since later code reads
			// Rows[0] unconditionally.
			if (m_dtTable_Head == null || m_dtTable_Head.Rows.Count != 1)
			{
				MessageBox.Show("필요한 자료를 가져오는 실패하였습니다.", "확인");
				Close();
				return;
			}
		}

        // 데이터 조회 : 파레트
        private void RefreshSheet()
        {
            string sSql = string.Empty;

			sSql = "SELECT";
			sSql += " p.code, p.name,";
			// The IFNULL defaults mark pallets with no record for this shipment, giving midx 0,
			// pallet_code -1 and qty 0, which the save code uses to choose INSERT over UPDATE.
			sSql += " IFNULL(s.midx, 0) AS midx,";
			sSql += " IFNULL(s.pallet_code, -1) AS pallet_code,";
			sSql += " IFNULL(s.pallet_num, '') AS pallet_num,";
			sSql += " IFNULL(s.pallet_seq, 0) AS pallet_seq,";
			sSql += " IFNULL(s.pallet_qty, 0) AS pallet_qty,";
			sSql += " CASE IFNULL(s.pallet_collect, 0) WHEN 0 THEN '미회수' ELSE '회수' END AS pallet_name";
			sSql += " FROM pallet AS p";
			sSql += " LEFT JOIN";
			sSql += " (SELECT";
			sSql += " s.midx, s.pallet_code, s.pallet_num, s.pallet_seq, s.ocode, s.pallet_qty, s.pallet_collect";
			sSql += " FROM packing_pallet_out AS s";
			sSql += " WHERE";
			sSql += " s.midx = " + m_iMidx_P.ToString();
			sSql += " ) AS s ON p.code = s.pallet_code";
			sSql += " ORDER BY p.code";

			if (m_dtTable != null)
			{
                m_dtTable.Dispose();
				m_dtTable = null;
			}

			m_dtTable = GVar.Db.GetDataTable(sSql, true);

			// The primary key on code means each pallet type appears once.
			GVar.Db.CreateTablePrimaryKey(m_dtTable, "code");

			dataGrid.ItemsSource = m_dtTable;
            dataGrid.View.Focus();
		}

		private void RefreshSheet_Pallet()
		{
			string sSql = string.Empty;

			sSql = "SELECT";
			sSql += " a.pallet_code, a.pallet_num, a.pallet_qty";
			sSql += " FROM packing_pallet_out AS a";
			sSql += " INNER JOIN";
			sSql += " (SELECT a.midx FROM sale_ord_out AS a";
			sSql += " WHERE";
			// Collects pallet numbers with a positive quantity used by the same order's other
			// shipment lines, excluding this one.
			sSql += " a.ord_midx = " + m_iMidx.ToString();
			sSql += " AND a.midx <> " + m_iMidx_P.ToString();
			sSql += " ) AS b ON a.midx = b.midx";
			sSql += " WHERE";
			sSql += " a.pallet_qty > 0";
			sSql += " GROUP BY a.pallet_code, a.pallet_num, a.pallet_qty";
			sSql += " ORDER BY a.pallet_code";

			if (m_dtTable_Pallet != null)
			{
                m_dtTable_Pallet.Dispose();
				m_dtTable_Pallet = null;
			}

			m_dtTable_Pallet = GVar.Db.GetDataTable(sSql, true);
			if (m_dtTable_Pallet != null && m_dtTable_Pallet.Rows.Count > 0)
			{
				if (m_dtTable.Rows.Count > 0)
				{
					foreach (DataRow rRow in m_dtTable.Rows)
					{
						// Only rows not yet saved for this shipment get a suggested number; when
						// several numbers match, the loop leaves the last one.
						if (rRow["midx"].ToString() == "0")
						{
							DataRow[] rRowTemp = m_dtTable_Pallet.Select(" pallet_code = '" + rRow["code"].ToString() + "'");
							if (rRowTemp.Length > 0)
							{
								for(int i = 0; i < rRowTemp.Length; i++)
								{
									rRow["pallet_num"] = rRowTemp[i]["pallet_num"].ToString();
								}
							}
						}
					}
				}
			}
        }

		#endregion

		#region 스프레드 이벤트

		private void dataGrid_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
		{
			// 합계 행 정렬 처리
			int nSubTotalRow = m_dtTable.Rows.Count - 1;

			e.Handled = true;
			if (e.ListSourceRowIndex1 == nSubTotalRow)
			{
				e.Result = e.SortOrder == ColumnSortOrder.Ascending ? 1 : -1;
			}
			else if (e.ListSourceRowIndex2 == nSubTotalRow)
			{
				e.Result = e.SortOrder == ColumnSortOrder.Ascending ? -1 : 1;
			}
			else
			{
				// 합계 행이 아니면 일반 정렬
				e.Handled = false;
			}
		}

		private void dataGrid_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
		{
			if (!this.IsInitialized)
				return;

			// Acts only when the column changed through Enter; MoveNextCell changes the column
			// again, so this handler repeats until it reaches an editable column.
			if (!Keyboard.IsKeyDown(Key.Return) && !dataGrid.IsEnterKeyPressed)
				return;

			if (!IsTabStopColumn(e.NewColumn.FieldName))
				tableView.MoveNextCell();
        }

		// 수정 가능한 칼럼인지 확인
		private bool IsTabStopColumn(string _fieldName)
		{
			bool bRes = true;
			if (dataGrid.Columns[_fieldName] == null)
				return false;

			// Only an explicit False counts as non-editable; Default or True columns are stops,
			// and an unknown field name is not.
			if ((DevExpress.Utils.DefaultBoolean)dataGrid.Columns[_fieldName].GetValue(ColumnBase.AllowEditingProperty)
				== DevExpress.Utils.DefaultBoolean.False)
			{
				bRes = false;
			}
			return bRes;
		}

		// 스프레드 값 변경 이벤트
		private void tableView_CellValueChanged(object sender, CellValueChangedEventArgs e)
		{
			DataRow rRow = m_dtTable.Rows[dataGrid.GetListIndexByRowHandle(e.RowHandle)];
			DataRowView rRowView = dataGrid.GetRow(e.RowHandle) as DataRowView;
			bool isExist = false;

			if (e.OldValue == e.Value)
			{
				return;
			}

			// Only quantity and pallet-number edits are saved. A pallet_code of -1 means no row
			// exists yet, so the save inserts.
			if (e.Column.Name == "col_pallet_qty" || e.Column.Name == "col_pallet_num")
			{
				if (rRow["pallet_code"].ToString() == "-1")
				{
					isExist = false;
				}
				else
				{
					isExist = true;
				}

				if (Save_Pallet(rRow, isExist) == false) // 저장
				{
					FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, this);
					// Puts the old value back in the grid row so the grid does not show an unsaved
					// value.
					rRowView.Row[e.Column.FieldName] = e.OldValue;
					return;
				}
			}

			dataGrid.View.Focus();
		}

		#endregion

		private static string EscapeSql(string _value)
		{
			// Doubles backslashes and single quotes so the value fits inside a quoted SQL string
			// literal.
			return _value.Replace("\\", "\\\\").Replace("'", "''");
		}

		private bool Save_Pallet(DataRow _nRow, bool _isExist)
		{
			string strSql = string.Empty;

			if (_isExist == true)
			{
				// UPDATE
				strSql = "UPDATE packing_pallet_out SET ";
				strSql += " pallet_qty = " + _nRow["pallet_qty"].ToString();
				strSql += " , pallet_num = '" + EscapeSql(_nRow["pallet_num"].ToString()) + "'";
				strSql += " , pallet_seq = " + _nRow["pallet_seq"].ToString();
				strSql += " , data_updater = " + GVar.LoginUser.UserCode.ToString();
				strSql += " WHERE";
				strSql += " midx = " + _nRow["midx"].ToString();
				strSql += " AND pallet_code = " + _nRow["pallet_code"].ToString();
			}
			else
			{
				// INSERT
				strSql = "INSERT INTO packing_pallet_out (midx, pallet_code, pallet_num, pallet_seq, ocode, pallet_qty, ";
				strSql += "data_created, data_creator, data_updater) VALUES (";
				strSql += m_iMidx_P.ToString();
				strSql += " ," + _nRow["code"].ToString();
				strSql += " , '" + EscapeSql(_nRow["pallet_num"].ToString()) + "'";
				strSql += " , " + _nRow["pallet_seq"].ToString();
				// The header's ocode is copied into every inserted record.
				strSql += " ," + m_dtTable_Head.Rows[0]["ocode"].ToString();
				strSql += " ," + _nRow["pallet_qty"].ToString();
				strSql += " , now()";
				strSql += " ," + GVar.LoginUser.UserCode.ToString();
				strSql += " ," + GVar.LoginUser.UserCode.ToString();
				strSql += ")";
			}

			// Zero affected rows counts as failure as well as an error result.
			if (GVar.Db.ExecuteNonQuery(strSql) <= 0)
			{
				return false;
			}

			m_bChangeYn = true;

			// After an insert, the row takes the stored pallet_code and midx, so the next edit or
			// renew on it updates instead of inserting again.
			if (!_isExist) // 신규 추가시
			{
				_nRow["pallet_code"] = _nRow["code"];
				_nRow["midx"] = m_iMidx_P;
			}

			return true;
		}

        private void tableView_ShownEditor(object sender, EditorEventArgs e)
        {
            // Deferred through the dispatcher so the selection applies after the editor has
            // finished showing its text.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));            
        }

        private void RenewClick(object sender, RoutedEventArgs e)
		{
			// Queued on the dispatcher so the click finishes, along with any editor commit, before
			// the focused row is read.
			this.Dispatcher.BeginInvoke(new Action(RenewButtonClick));
		}

		private void RenewButtonClick()
		{
			if (dataGrid.View.FocusedRowHandle < 0)
				return;

			DataRow rRow = m_dtTable.Rows[dataGrid.GetListIndexByRowHandle(dataGrid.View.FocusedRowHandle)];
			bool isExist;

			// This checks midx where the cell-edit path checks pallet_code; Save_Pallet sets both
			// after an insert, so the two checks agree.
			if (rRow["midx"] == null || rRow["midx"].ToString() == "0" || rRow["midx"].ToString() == "")
			{
				isExist = false;
			}
			else
			{
				isExist = true;
			}

			rRow["pallet_num"] = GetPalletNumNext(rRow);
			// Commits the new number and sequence in the table before saving.
			rRow.AcceptChanges();

			if (Save_Pallet(rRow, isExist) == true)
			{
				tableView.MoveNextCell();
			}
		}

		private string GetPalletNumNext(DataRow _nRow)
		{
			int iSeq = 0;

			DateTime dt = (DateTime)m_dtTable_Head.Rows[0]["packingdate"];

			string sqlWhere = string.Format("midx = {0} AND pallet_code = {1}", m_iMidx_P.ToString(), _nRow["code"].ToString());
			// Next pallet_seq for this shipment and pallet code, and it is written back into the
			// row for the save.
			iSeq = GVar.Db.GetNextSeq("packing_pallet_out", "pallet_seq", sqlWhere, -1);

			_nRow["pallet_seq"] = iSeq;

			// Pallet number is the packing date as yyMMdd, then the shipment midx, the pallet
			// code, the sequence padded to four digits, and the office code padded to two. For
			// example, midx 57, code 3, sequence 12 and office 1 give six date digits followed by
			// "573001201".
			return dt.ToString("yyMMdd") + m_iMidx_P.ToString() + _nRow["code"].ToString() + iSeq.ToString("D4") + string.Format("{0:D2}", GVar.LoginUser.OfficeCode);

		}

	}
}
