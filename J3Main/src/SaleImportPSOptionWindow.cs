/*
 * Lists and edits the rows of import_prod_sync, which tie an imported product name and norm
 * (pname, pnorm) to a product_m code. RefreshSheet_Prod builds the list query from the name box
 * and the product finder, then rebinds the grid. Deleting selected rows and editing pname_real
 * both run SQL directly on import_prod_sync and set m_ChangeYn. An edit runs in order: the
 * pname_real validator opens a product finder, InitData records the row's old code, name and norm,
 * then CellValueChanged calls RecSave_Prod, which points the mapping matching those old values at
 * the new code. Two PC config flags pick which finder window type is used.
 */
using System;
using MjLib;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using MjWpfForms;
using MjLib.DB;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.BaseClasses;
using J3Main.Properties;

namespace J3Main
{   
	public partial class SaleImportPSOptionWindow : Window
	{
		private OptionWindowHelper m_helper;

		private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid_Prod;

        /// <summary>
        /// Holds the rows bound to the grid. RefreshSheet_Prod replaces it, and the sort handler
        /// and RecSave_Prod index into it by list position.
        /// </summary>
        private DataTable m_dtTable_Prod = null;

        /// <summary>
        /// The three m_Old fields keep the focused row's code, name and norm as they were before a
        /// new product was picked. InitData fills them, and RecSave_Prod uses them to find the row
        /// to update.
        /// </summary>
        string m_OldPname = "";
        string m_OldPnorm = "";
        string m_OldPcode = "";
        /// <summary>
        /// Set to true after any successful delete or update and never reset in this class;
        /// IsChanged reports it.
        /// </summary>
        private bool m_ChangeYn; 

		public SaleImportPSOptionWindow(IConfigManager _cfgForm)
		{
			InitializeComponent();

			m_helper = new OptionWindowHelper(_cfgForm);

			m_cfgForm = _cfgForm;
            // The grid layout is stored under the form config id plus _OptionProd, apart from the
            // caller's own grid settings.
            m_cfgGrid_Prod = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_OptionProd");

			m_ChangeYn = false;
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            // The first flag wins over the second. Each value is read as text with False as the
            // default, and bool.Parse accepts only True or False.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))  //210206
            {
                ProductDalvazoFindWindow.Params param = new ProductDalvazoFindWindow.Params("");
                // This finder only feeds the list filter, so several products may be picked; the
                // per-cell finder in GridColumnPname_Validate allows only one.
                param.IsAllowMultiSelect = true;
                param.IsMultiQtyView = false;
                fbProduct.Parms = param; 
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params("");
                param.IsAllowMultiSelect = true;
                param.IsMultiQtyView = false;
                fbProduct.Parms = param;
            }
            else
            {
                ProductFindWindow.Params param = new ProductFindWindow.Params("");
                param.IsAllowMultiSelect = true;
                param.IsMultiQtyView = false;
                fbProduct.Parms = param;
            }

            InitSpread();
            InitControls();
		}
        
		//스프레드 초기화
		private void InitSpread()
		{
            dataGrid_Prod.SetMjStyle(m_cfgGrid_Prod, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			GMod.WindowClosingCommon(this, m_cfgForm);

            dataGrid_Prod.MjSaveLayout();
		}

		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// F8 with no modifiers acts as the Excel button.
			if (e.Key == Key.F8 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
			{
				ControlsUtil.PerformClick(btnExcel);
				e.Handled = true;
			}
		}

		private void btnSave_Click(object sender, RoutedEventArgs e)
		{
			return;
		}

		private bool InitControls()
		{
			Cursor = Cursors.Wait;

			LoadSettings();

			Cursor = Cursors.Arrow;

			return true;
		}

		private void LoadSettings()
		{
            RefreshSheet_Prod();
		}

		private bool IsChanged()
		{
			if (m_ChangeYn)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		private bool IsValid()
		{
			return true;
		}

		private bool SaveSettings()
		{
			if (!IsValid())
			{
				return false;
			}

			return true;
		}

        #region 매핑 목록..
		//매핑내역 조회...
		private void RefreshSheet_Prod()
		{
			string strSql = GetSqlSelect_Prod();

			string strWhere = string.Empty;

			// Single quotes are doubled so a name such as O'Neil stays inside the LIKE literal,
			// which matches the text anywhere in pname.
			if (txtProdName.Text != "")	//상품명...
			{
				strWhere += string.Format(" AND a.pname LIKE '%{0}%'", txtProdName.Text.Replace("'", "''"));
			}
			
			// An empty code means no product was chosen, and then no product filter is added.
			if (fbProduct.Code != "")	//상품...
			{
				strWhere += string.Format(" AND a.pcode = {0}", fbProduct.Code);
			}

			if (strWhere != string.Empty)
			{
				// Every condition starts with " AND", and Substring(4) cuts those four characters
				// from the first one, so " AND a.pname LIKE ..." becomes "WHERE a.pname LIKE ...".
				strSql += " WHERE" + strWhere.Substring(4);
			}

			strSql += string.Format(" ORDER BY {0}", "a.pname, a.pnorm");

			//
			if (m_dtTable_Prod != null)
			{
				// The previous table is disposed before the new one is bound.
				m_dtTable_Prod.Dispose();
			}

			m_dtTable_Prod = GVar.Db.GetDataTable(strSql, true, false);
            dataGrid_Prod.ItemsSource = m_dtTable_Prod;
		}

		private string GetSqlSelect_Prod()
		{
            string strSql = "SELECT a.pname, a.pnorm, b.code, b.code1, b.name AS pname_real, b.norm, b.unit";

            strSql += " FROM import_prod_sync AS a";
            // The INNER JOIN drops mapping rows whose pcode has no product_m row, so those rows
            // never show here and cannot be deleted from this window.
            strSql += " INNER JOIN product_m AS b ON a.pcode = b.code";


			return strSql;
		}

  		//삭제버튼클릭..
        private void btnDel_Prod_Click(object sender, RoutedEventArgs e)
        {
            if (dataGrid_Prod.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 매핑자료를 선택하여 주십시오!", Properties.Resources.Str01055);
                return;
            }

            Cursor = Cursors.Wait;

            DeleteProdMain();

            Cursor = Cursors.Arrow;
            dataGrid_Prod.View.Focus();
        }

        //데이터 삭제
        private bool DeleteProdMain()
        {
            bool bResult = true;
            string strpcode = string.Empty;
            string strpname = string.Empty;
            string strpnorm = string.Empty;

            if (MjLib.MsgBox.ShowYesNo("정말 매핑된 자료를 삭제하시겠습니까?", "매핑 삭제", false) == MessageBoxResult.No)
            {
                return false;
            }

            //진행바 설정
            double dTotal = double.Parse(dataGrid_Prod.SelectedItems.Count.ToString());
            // The progress maximum is the number of selected rows, and the bar moves one step per
            // row.
            ProgressDialog dialog = new ProgressDialog();
            dialog.Show(Owner, "매핑삭제중...", dTotal);

            // Rows are deleted one at a time. The first failed delete stops the loop; rows deleted
            // before it stay deleted, and the list is not refreshed.
            foreach (DataRowView row in dataGrid_Prod.SelectedItems)
            {
                strpcode = row["code"].ToString();
                strpname = row["pname"].ToString();
                strpnorm = row["pnorm"].ToString();

                dialog.Increase();

                if (!Del_Prod(strpcode, strpname, strpnorm))    //매핑자료 삭제...
                {
                    Cursor = Cursors.Arrow;
                    dialog.Close();
                    bResult = false;
                    break;
                }
            }

            //진행 Close
            dialog.Close();

            //삭제 성공시...
            if (bResult)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000); //선택하신 자료가 삭제되었습니다.
                RefreshSheet_Prod();
            }

            return bResult;
        }

        /// <summary>
        /// 매핑자료 -> 삭제
        /// </summary>
        private bool Del_Prod(string _scode, string _sPname, string _sPnorm)
        {
            string strSql = string.Empty;

            //#2. 매핑자료 삭제
            strSql = "DELETE FROM";
            strSql += " import_prod_sync";
            strSql += " WHERE";
            // A row is identified by all three of pcode, pname and pnorm, and quotes in the name
            // and norm are doubled.
            strSql += " pcode = " + _scode;
            strSql += " AND pname = '" + _sPname.Replace("'", "''") + "'";
            strSql += " AND pnorm = '" + _sPnorm.Replace("'", "''") + "'";

            // Only a negative result counts as failure, so a delete that matches no row still
            // returns true and sets m_ChangeYn.
            if (GVar.Db.ExecuteNonQuerySilent(strSql) < 0)
            {
                return false;
            }

            m_ChangeYn = true;

            return true;
        }

        //상품코드... AfterFind
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            Cursor = Cursors.Wait;

            // Picking a product in the filter finder reloads the list at once.
            RefreshSheet_Prod();

            Cursor = Cursors.Arrow;
        }
        #endregion++

        #region 상품 매핑 그리드 이벤트..............
        //상품매핑 데이터그리드 소트......
        private void dataGrid_Prod_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            // The row with the last list index is pinned to one end. When it is either side of a
            // comparison the result is fixed, with its sign flipped by the sort order. Every other
            // pair goes back to the default sort because Handled is reset to false.
            int iRow_l = m_dtTable_Prod.Rows.Count - 1;

            e.Handled = true;
            if (e.ListSourceRowIndex1 == iRow_l)
            {
                e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? 1 : -1;
                return;
            }
            else if (e.ListSourceRowIndex2 == iRow_l)
            {
                e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? -1 : 1;
                return;
            }
            e.Handled = false;
        }

        private void GridColumnPname_Validate(object sender, GridCellValidationEventArgs e)
        {
            //상품마스터 찾기...
            DataRow row;

            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))  //210206
            {
                // The typed cell value becomes the finder's search text. Barcode lookup is on, box
                // data is hidden, only one row may be picked, and the search uses the login
                // office.
                ProductDalvazoFindWindow.Params param = new ProductDalvazoFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                param.IsShowBoxData = false;
                param.IsGetByBarCode = true;

                param.IsAllowMultiSelect = false;
                param.Ocode = GVar.LoginUser.OfficeCode;

                row = TableBase.ShowFindWindow(new ProductTable.DataFind(), param, Window.GetWindow(this));
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                param.IsShowBoxData = false;
                param.IsGetByBarCode = true;

                param.IsAllowMultiSelect = false;
                param.Ocode = GVar.LoginUser.OfficeCode;

                row = TableBase.ShowFindWindow(new ProductTable.DataFind(), param, Window.GetWindow(this));
            }
            else
            {
                ProductFindWindow.Params param = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                param.IsShowBoxData = false;
                param.IsGetByBarCode = true;

                param.IsAllowMultiSelect = false;
                param.Ocode = GVar.LoginUser.OfficeCode;

                row = TableBase.ShowFindWindow(new ProductTable.DataFind(), param, Window.GetWindow(this));
            }            

            //찾은 자료가 있을경우...
            if (row != null)
            {
                // InitData must run before the cells change. It reads the row's current code, name
                // and norm, which RecSave_Prod then uses to find the old mapping.
                InitData();

                // The chosen product's name goes into the open editor, and its code, norm, unit
                // and code1 go into the focused row. The new code is what RecSave_Prod writes to
                // pcode.
                dataGrid_Prod.View.ActiveEditor.EditValue = row["name"];
                dataGrid_Prod.SetFocusedRowCellValue("code", row["code"]);
                dataGrid_Prod.SetFocusedRowCellValue("norm", row["norm"]);
                dataGrid_Prod.SetFocusedRowCellValue("punit", row["unit"]);
                dataGrid_Prod.SetFocusedRowCellValue("code1", row["code1"]);   //범용코드1
            }
            else
            {
                // With no product chosen the editor is closed, and if Enter triggered the
                // validation the focus stays on the same cell.
                dataGrid_Prod.View.HideEditor();

                if (dataGrid_Prod.IsEnterKeyPressed)
                {
                    dataGrid_Prod.StayCurrentCell(e);
                }
            }
        }

        //OLD Data 초기화...
        private void InitData()
        {
            m_OldPcode = dataGrid_Prod.GetFocusedRowCellValue("code").ToString();   //매핑 - 원본상품코드
            m_OldPname = dataGrid_Prod.GetFocusedRowCellValue("pname").ToString();
            m_OldPnorm = dataGrid_Prod.GetFocusedRowCellValue("pnorm").ToString();
        }

        //엔터 처리....
        private void DataView_Prod_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)    //생성/변경/삭제인 경우 엔터처리되도록...
            {
                if (new string[] { "pname_real" }.Contains(dataGrid_Prod.CurrentColumn.FieldName))  //수정가능...
                {
                    string strD = string.Empty; //EDIT값...
                    string strV = string.Empty; //실제값...

                    //값 가져오기...
                    if (dataGrid_Prod.GetFocusedValue() != null)
                    {
                        strD = dataGrid_Prod.GetFocusedValue().ToString();
                    }

                    if (dataGrid_Prod.View.ActiveEditor != null && dataGrid_Prod.View.ActiveEditor.EditValue != null)
                    {
                        strV = dataGrid_Prod.View.ActiveEditor.EditValue.ToString();
                    }

                    // When both the stored value and the edit value are empty, the editor value is
                    // set to 1 and then back to empty, so it ends empty after passing through a
                    // change.
                    if (strD == string.Empty && strV == string.Empty && dataGrid_Prod.View.ActiveEditor != null)
                    {
                        dataGrid_Prod.View.ActiveEditor.EditValue = 1;
                        dataGrid_Prod.View.ActiveEditor.EditValue = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// 매핑정보 변경사항 자동 저장 
        /// </summary>
        private void DataView_Prod_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (e.OldValue == e.Value)  //변경사항 없으면 넘어간다.. 행
            {
                return;
            }

            if (e.Column.FieldName != "pname_real") //상품명만 수정하므로 실행하지 않는다.. 열
            {
                return;
            }

            // The row handle is turned into a list index, because after sorting the two can differ
            // and RecSave_Prod reads m_dtTable_Prod by list index.
            int iRow = dataGrid_Prod.GetListIndexByRowHandle(e.RowHandle);
            dataGrid_Prod.GetRow(e.RowHandle);  //해당 행 업데이트 보기...

            if (RecSave_Prod(iRow)) //수정되면...
            {
                FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this, false, 1000); //레코드 저장완료
                DataView_Prod.MoveNextRow(); //행 이동...
                dataGrid_Prod.View.Focus();
            }
            else    //실패시 원래의 값으로 돌린다. refresh
            {
                FloatMsg.Show("매핑정보 수정이 실패하였습니다.", this, false, 1000);

                Cursor = Cursors.Wait;
                // On failure the list is reloaded from the database, which drops the unsaved grid
                // edit.
                RefreshSheet_Prod();
                Cursor = Cursors.Arrow;
 
                return;
            }
        }

        private bool RecSave_Prod(int _iRow)
        {            
            string strSql = string.Empty;
            DataRow row = m_dtTable_Prod.Rows[_iRow];

            //매핑정보 수정...
            strSql = "UPDATE import_prod_sync SET";
            // Example: an old row with pcode 10, pname apple and pnorm 1kg, and a new product 25,
            // gives UPDATE import_prod_sync SET pcode = 25 WHERE pcode = 10 AND pname = 'apple'
            // AND pnorm = '1kg'.
            strSql += " pcode = " + row["code"];
            strSql += " WHERE ";
            strSql += " pcode = " + m_OldPcode;
            strSql += " AND pname = '" + m_OldPname.Replace("'", "''") + "'";
            strSql += " AND pnorm = '" + m_OldPnorm.Replace("'", "''") + "'";

            if (GVar.Db.ExecuteNonQuerySilent(strSql) < 0)
            {
                return false;
            }

            m_ChangeYn = true;

            return true;      
        }
        #endregion
                
        //상품 매핑- 포커스 이벤트...        
        private void DataView_Prod_GotFocus(object sender, RoutedEventArgs e)
        {
            // With no rows there is nothing to edit, so no editor is opened on focus.
            if (m_dtTable_Prod == null || m_dtTable_Prod.Rows.Count == 0)
            {
                return;
            }

            if (DataView_Prod.ActiveEditor == null)
            {
                DataView_Prod.ShowEditor();
            }
        }
        
        //행바꿀때 셀에디터 선택모드...
		private void DataView_Prod_ShownEditor(object sender, EditorEventArgs e)
		{
			// SelectAll is queued on the dispatcher so it runs after the editor has finished
			// showing, leaving its text selected for overtyping.
			Dispatcher.BeginInvoke(new Action(() =>
			   {
				   e.Editor.SelectAll();
			   }));
		}
        
		private void txtProdName_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				Cursor = Cursors.Wait;

                RefreshSheet_Prod();

				Cursor = Cursors.Arrow;
				
                // When the reload produced no table, focus returns to the name box.
                if (m_dtTable_Prod == null)
				{
					txtProdName.Focus();
					return;
				}
			}
		}

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid_Prod);
        }
	}
}
