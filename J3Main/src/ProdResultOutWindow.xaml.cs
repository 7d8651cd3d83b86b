/*
 * A dialog that splits the outstanding work of one production row (m_nRow) among outside
 * customers, each with a quantity. On load it applies the saved form and grid settings, shows the
 * row's order, produced, bad and already-outsourced quantities, and binds the grid to m_dtTable, a
 * ccode-keyed table that ends with a placeholder row whose ccode is -1. Typing a name in the
 * placeholder opens a customer search, and the chosen customer fills that row and appends a new
 * placeholder. Quantity edits on filled rows are capped by what remains of the order. Save needs
 * at least one filled row and then sets DialogResult to true, leaving the rows in the public
 * m_dtTable.
 */
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjLib.DB;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
	/// <summary>
	/// ProdResultOutWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	[System.ComponentModel.DesignTimeVisible( false)]
	public partial class ProdResultOutWindow : Window
	{
		IConfigManager m_cfgForm;
		IConfigManager m_cfgGrid;
		DataRow m_nRow;
		
		//针对管理客户资料
		public DataTable m_dtTable{ get; set;	}

		//外协数量
		public int m_iOutQty { get; set; }
		public int m_iCcode{ get; set;}
		public string m_sCname { get; set; }

		public ProdResultOutWindow( DataRow _nRow)
		{
			InitializeComponent();

			m_cfgForm = GMod.GetUserConfig( GetType().Name, 1);
			// The grid settings are looked up by the ID of the form settings, so m_cfgForm must be
			// loaded first.
			m_cfgGrid = GMod.GetUserGridConfig( m_cfgForm.GetID());
			m_iOutQty	 = 0;
			m_iCcode		 = -1;
			m_sCname = string.Empty;
			m_nRow = _nRow;
			m_dtTable	 = null;
		}

		private void Window_Loaded( object sender, RoutedEventArgs e)
		{
			// Each step can fail; any failure closes the window before the later steps run.
			if (!GMod.WindowLoadedCommon( this, m_cfgForm))
			{
				Close();
				return;
			}

			//设置客户搜索栏参数
			CustomersFindWindow.Params findParams = new CustomersFindWindow.Params( "");
			findParams.BizMode = BizMode.BUY;
			findParams.Ocode = GVar.LoginUser.OfficeCode;
			this.fbCustomers.Parms = findParams;

			// The grid style is set up before GridLoad assigns ItemsSource.
			InitSpread();

			if (!GetInfo())
			{
				Close();
				return;
			}

			if ( !GridLoad())
			{
				Close();
				return;
			}

			AddEmptyCustRow();
		}

		private bool GetInfo()
		{
			// int.Parse throws if a column holds non-numeric text or DBNull, whose ToString is
			// empty. The format adds thousands separators, so 1234567 shows as "1,234,567".
			this.labOrder_qty.Content = string.Format("{0:#,##0}", int.Parse(m_nRow["order_qty"].ToString()));
			this.labProd_qty.Content = string.Format("{0:#,##0}", int.Parse(m_nRow["prod_qty"].ToString()));
			this.labBad_qty.Content = string.Format("{0:#,##0}", int.Parse(m_nRow["bad_qty"].ToString()));
			this.labOut_qty.Content = string.Format("{0:#,##0}", int.Parse(m_nRow["out_qty"].ToString()));

			return true;
		}


		//初始化整个表格
		private void InitSpread()
		{
			dataGrid_Cust.SetMjStyle( m_cfgGrid, this);

			dataGrid_Cust.SetColumnTypeNumber("qty", 0, false, false, true, false);

			
		}

		private bool GridLoad()
		{
			string sCmd = string.Empty;

			// Gives the table the ccode, code1 and cname columns, plus a qty column set to 0,
			// filtered on code -1, the same key the placeholder row uses.
			sCmd = "SELECT a.code AS ccode, a.code1, a.comp_name AS cname, 0 AS qty " +
						 "FROM customers AS a WHERE a.code = -1";
			m_dtTable = GVar.Db.GetDataTable(sCmd, true);

			if (m_dtTable == null)
			{
				MessageBox.Show("화면 구성시 오류가 발생하였습니다.\n" +
					"다시 시도하여 주십시오.", "확인");
				return false;
			}
			
			// The key on ccode lets GridColumn_CoName_Validate use Rows.Find to reject a customer
			// that is already listed. It is also why the grid can hold only one -1 placeholder at
			// a time.
			GVar.Db.CreateTablePrimaryKey( m_dtTable, "ccode");

			dataGrid_Cust.ItemsSource = m_dtTable;

			return true;
		}

		private void AddEmptyCustRow()
		{
			DataRow aRow = m_dtTable.NewRow();

			aRow["code1"] = "";
			aRow["cname"] = "";
			// ccode -1 marks the row that accepts a new customer; ShowingEditor, ValidPeference
			// and CellButtonClick all test for that value.
			aRow["ccode"] = -1;
			aRow["qty"] = 0;
			
			m_dtTable.Rows.Add( aRow);
		}

		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.F2 && 
				e.KeyboardDevice.Modifiers == ModifierKeys.None)
			{
				// F2 with no modifier keys runs the same checks as clicking Save.
				this.btnSave.PerformClick();
				e.Handled = true;
				return;
			}
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			GMod.WindowClosingCommon(this, m_cfgForm);
		}

		//处理确定按钮的点击
		private void btnSave_Click(object sender, RoutedEventArgs e)
		{
			if (!ValidPeference())
				return;

			if (MessageBox.Show("정말 외주분할 처리를 하시겠습니까?\n\n외주처리수량이 0이하인 경우에는 자동 제외됩니다.", "확인", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
				return;
			DialogResult = true;
		}
		
		//检查有效性
		private bool ValidPeference()
		{
			bool isValid = false;

			for (int i = 0; i < m_dtTable.Rows.Count; i++) // 有效数据为ccode不为-1的行
			{
				// A row counts as a real entry only when its ccode is not "-1", so the placeholder
				// alone fails the check.
				if (m_dtTable.Rows[i]["ccode"].ToString() != "-1")
				{
					isValid = true;
					break;
				}
			}

			if (!isValid)
			{
				MessageBox.Show("분할할 외주처를 등록하여 주십시오.", "확인");
				return false;
			}

			return true;
		}

		//删除按钮的点击事件
		private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
		{
			// The delete runs later through the dispatcher, after the grid has finished handling
			// the button click.
			Dispatcher.BeginInvoke(new Action(CellButtonClick));
		}

		//删除相应单元格的记录
		private void CellButtonClick()
		{
			if (dataGrid_Cust.View.FocusedRowHandle < 0)
				return;

			int iListIndex = dataGrid_Cust.GetListIndexByRowHandle(dataGrid_Cust.View.FocusedRowHandle); 
			DataRow delRow = m_dtTable.Rows[iListIndex] ;

			// The placeholder row cannot be deleted.
			if ( delRow["ccode"].ToString() == "-1")
				return;

			GVar.Db.DataRowDelete(m_dtTable,delRow["ccode"].ToString());
			
			// AcceptChanges marks every row Unchanged. Setting the last row back to Added keeps
			// the rule in CellValueChanged that a name edit on an Added row appends a new
			// placeholder.
			m_dtTable.AcceptChanges();

			///////////////////////////////////////////////////////////////////////////////////////
			// 나머지 데이타들의 Row State 변경
			m_dtTable.Rows[m_dtTable.Rows.Count-1].SetAdded();
			
			dataGrid_Cust.View.Focus();
		}

		private void tableView_Cust_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Return)
				return;

			if (dataGrid_Cust.View.ActiveEditor == null)
				return;

			if (new string[] { "cname" }.Contains(dataGrid_Cust.CurrentColumn.FieldName) == false)
				return;

			string oldValue = string.Empty;
			string newValue = string.Empty;

			if (dataGrid_Cust.GetFocusedValue() != null)
				oldValue = dataGrid_Cust.GetFocusedValue().ToString();

			if (dataGrid_Cust.View.ActiveEditor != null && dataGrid_Cust.View.ActiveEditor.EditValue != null)
				newValue = dataGrid_Cust.View.ActiveEditor.EditValue.ToString();

			// When Enter is pressed on a blank name cell, the editor value is set to 1 and then
			// back to empty, so the editor has changed even though its text stays blank.
			if (oldValue == string.Empty && newValue == string.Empty)
			{
				dataGrid_Cust.View.ActiveEditor.EditValue = 1;
				dataGrid_Cust.View.ActiveEditor.EditValue = string.Empty;
			}
		}

		//修改单元格的属性时
		private void tableView_Cust_CellValueChanged(object sender, CellValueChangedEventArgs e)
		{
			if (e.OldValue == e.Value)
				return;

			DataRowView drvNative = (DataRowView)dataGrid_Cust.GetRow(e.RowHandle);
			
			object applyValue = e.Value;
			DataRow curRow	  = ((DataRowView)e.Row).Row; 

			if (applyValue == System.DBNull.Value)
			{
				// A cleared cell gets the non-null default that GVar.Db returns for the column's
				// type, and that value is written back to the row.
				applyValue = GVar.Db.GetDbNotNullValue(m_dtTable.Columns[e.Column.FieldName].DataType);
				curRow[e.Column.FieldName] = applyValue;
			}
			if(e.OldValue == applyValue ||
			   e.OldValue.Equals(applyValue))
			{
				return;        
			}
			int indexOfRow = dataGrid_Cust.GetListIndexByRowHandle(e.RowHandle);
			
			// An Added row is the placeholder. Once its name changes, GridColumn_CoName_Validate
			// has already given it the customer's ccode, so the new -1 row does not clash with the
			// key.
			if (curRow.RowState == DataRowState.Added  )
			{
				if (e.Column.FieldName != "cname")
					return;

				AddEmptyCustRow();
			}
			else
			{
				if (e.Column.FieldName == "qty")
				{
					/////////////////////////////////////////////////////////////////////
					int _itProcCost = 0;

					//규격
					int _orderQty = int.Parse(m_nRow["order_qty"].ToString());
					//생산
					int _prodQty = int.Parse(m_nRow["prod_qty"].ToString());
					//불량
					int _badQty = int.Parse(m_nRow["bad_qty"].ToString());
					//이미 처리된 외주
					int _outQty = int.Parse(m_nRow["out_qty"].ToString());
					//데이타 그리드에서 자신을 제외한것서 이전 데이타
					int _iLastGridQty = 0;

					// The sum covers every other row, including the placeholder, whose qty is 0.
					for (int i=0; i<m_dtTable.Rows.Count; i++)
					{
						if (i != indexOfRow)
						{
							_iLastGridQty += int.Parse(m_dtTable.Rows[i]["qty"].ToString());
						}
					}

					//외주처리가 가능한 수량
					int _itOutAbleQty = 0;

					//계산공식
					_itOutAbleQty = _orderQty - (_prodQty + _badQty + _outQty + _iLastGridQty);

					_itProcCost = int.Parse(applyValue.ToString());

					if (_itProcCost <= 0)
					{
						MessageBox.Show("외주수량은 0 이상이어야 합니다.\n\n" +
										"외주수량을 조정하여 주십시오.", "확인");
						// A rejected value is replaced by the old one, and the focused row is
						// selected again.
						drvNative.Row[e.Column.FieldName] = e.OldValue;
						dataGrid_Cust.SelectItem(dataGrid_Cust.View.FocusedRowHandle);
						return;
					}

					if (_itProcCost > _itOutAbleQty)
					{
						MessageBox.Show("외주처리가 가능한 최대 수량은 " + _itOutAbleQty.ToString() + 
										" 입니다.\n\n외주수량을 조정하여 주십시오.", "확인");
						drvNative.Row[e.Column.FieldName] = e.OldValue;
						dataGrid_Cust.SelectItem(dataGrid_Cust.View.FocusedRowHandle);
						return;
					}
				}
				if (curRow.RowState == DataRowState.Unchanged && curRow.HasVersion(DataRowVersion.Proposed) == true)
				{
					curRow.EndEdit();
				}
			}
			// The row is committed so that later edits on it take the else branch as an Unchanged
			// row.
			curRow.AcceptChanges();
        }
        
		//定义我可编辑的区域
        private void tableView_Cust_ShowingEditor(object sender, ShowingEditorEventArgs e)
		{
			// On the placeholder row only the name can be edited, so a quantity cannot be entered
			// before a customer is chosen.
			if (((DataRowView)e.Row)["ccode"].ToString() == "-1" &&
				e.Column.FieldName != "cname")
			{
				e.Cancel = true;

				return;
			}
        }

		private void tableView_Cust_ShownEditor(object sender, EditorEventArgs e)		{
			// The select-all is deferred so it runs after the editor has finished opening.
			Dispatcher.BeginInvoke(new Action( () => { e.Editor.SelectAll(); }));
		}

		private void dataGrid_Cust_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
		{
			if (!IsLoaded)
				return;

			// Columns are skipped only when focus moved because of Enter. Each MoveNextCell raises
			// this event again, so several read-only columns in a row are passed over one after
			// another.
			if (Keyboard.IsKeyDown(Key.Return) == false &&
				dataGrid_Cust.IsEnterKeyPressed == false)
				return;

			if (IsTabStopColumn(e.NewColumn.FieldName) == false)
			{
				tableView_Cust.MoveNextCell();
			}
		}

		private void GridColumn_CoName_Validate(object sender, GridCellValidationEventArgs e)
		{
			// The typed name is the search text. The search is limited to BUY mode and the user's
			// office, and adding a new customer is allowed.
			CustomersFindWindow.Params p = new CustomersFindWindow.Params( (e.Value == null) ? string.Empty : e.Value.ToString());
			p.IsAllowAddNew = true;
			p.Ocode = GVar.LoginUser.OfficeCode;
			p.BizMode = BizMode.BUY;
			p.IsAllowAddNew = true;

			DataRow findedRow = CustomersTable.ShowFindWindow(new CustomersTable.DataFind(), p, Window.GetWindow(this));

			if ( findedRow != null)
			{
				DataRow currentRow = ((DataRowView)e.Row).Row;

				// The key lookup finds a customer that is already in the grid, and the edit is
				// then refused.
				if (m_dtTable.Rows.Find(findedRow["code"]) != null)
				{
					// 이미 사용중인 규격입니다
					e.IsValid = false;
					e.ErrorContent		= J3Main.Properties.Resources.Str05959;
					MsgBox.ShowInformation(e.ErrorContent.ToString(), "");
					return;
				}

				currentRow["ccode"] = findedRow["code"];
				currentRow["code1"] = findedRow["code1"];

				// Setting the editor to the company name raises CellValueChanged on cname after
				// ccode and code1 are already set.
				dataGrid_Cust.View.ActiveEditor.EditValue = findedRow["comp_name"];
			}
			else
			{
				dataGrid_Cust.View.HideEditor();

				// 삭제 버튼을 클릭하지 않고 규격 범위 화면을 닫았을 때, 현재 셀 on 유지를 위함.
				if (dataGrid_Cust.IsEnterKeyPressed)
					dataGrid_Cust.StayCurrentCell(e);
			}
		}

		/// <summary>
		/// 탭 기능을 적용할 열인가 비교합니다.<br/>
		/// AllowEditing 속성은 SetMjStyle() 실행 후 적용된 그리드의 이력칩에 대한 읽기 전용 적용에 대하여 반응 합니다.
		/// </summary>
		/// <param name="_fieldName">열명</param>
		/// <returns>탭 기능을 적용할 열이면 true, 아니면 false</returns>
		private bool IsTabStopColumn(string _fieldName)
		{
			bool isTabStop = true;

			if (dataGrid_Cust.Columns[_fieldName] == null)
				return false;

			// Only an explicit False counts as not editable. Default and True both leave the
			// column as a tab stop.
			if ((DevExpress.Utils.DefaultBoolean)dataGrid_Cust.Columns[_fieldName].GetValue(DevExpress.Xpf.Grid.ColumnBase.AllowEditingProperty) ==
				DevExpress.Utils.DefaultBoolean.False)
			{
				isTabStop = false;
			}

			return isTabStop;
		}
	}
}
