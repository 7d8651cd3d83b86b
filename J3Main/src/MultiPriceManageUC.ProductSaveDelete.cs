/*
 * Handles the grid actions of the multi-price screen that write to or delete from the database:
 * saving an edited product row, bulk-deleting price-table entries, bulk-applying one value to a
 * column across the selected rows, and switching between buy and sale mode and their calculation
 * base. Each path starts from dataGrid1 (its focused row, current column or selected rows), writes
 * into rows of m_dtTable or the grid's bound rows, and then calls the save or delete methods of
 * m_dbObject_Product or m_dbObject. Price-table columns carry a numeric suffix per table (such as
 * price3 with nidx3, ocode3 and seq3). The bulk actions strip that suffix from the field name to
 * decide what to do, and reuse it to find the row's sibling columns. The bulk actions share
 * SelectedrRows and the isCellValueChangedNotEvent flag, and on success they and the mode changes
 * end by raising btnQuery's Click to reload the grid.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfForms;
using System.Text.RegularExpressions;

namespace J3Main
{
    /// <summary>
    /// MultiPriceManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MultiPriceManageUC : MdiChildCommon
    {
        /// <summary>
        /// 상품군(대분류) 의 유효성체크 및 
        /// Assign & DataBase 업데이트
        /// </summary>

        private bool Save_Product()
        {
            // Reads the focused grid row into typed values, finds the same product in m_dtTable,
            // copies the values into that row and sends it to the database. It returns false at
            // the first step that fails, while a cell that cannot be parsed makes the Parse calls
            // throw instead.
            int rowindex = m_dtTable.Rows.Count;    // 전체 행
            int productPosition = 0;                // 상품 포지션

            // The code cell must parse as an integer. The search below compares its re-formatted
            // text with each table row's code text, so "1203" finds the row whose code prints as
            // "1203". If no row matches, productPosition keeps its initial 0.
            int _Code = Int32.Parse(
                        dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "code").ToString()
                        );           // 상품코드

            for (int i = 0; i < rowindex; i++)
            {
                if (m_dtTable.Rows[i]["code"].ToString() == _Code.ToString())
                {
                    productPosition = i;
                    break;
                }
            }

            string _Code2 = ((dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "code2"))).ToString();
            int _Packqty = 0;                       // 입수  
            double _Buyprice = 0;                   // 구매가
            double _Saleprice = 0;                  // 판매가
            double _BasePrice = 0;                  // 기준가
            double _Min_optimum_qty = 0;            // 최소적정가
            double _Max_optimum_qty = 0;            // 최대적정가
            bool _Hidden = false;
            bool _EOrd_Hidden = false;

            // An empty cell keeps the default 0, so an empty buyprice is saved as 0 rather than
            // failing the parse.
            if (dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "packqty").ToString() != string.Empty)
                _Packqty = Int32.Parse((dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "packqty")).ToString());

            if (dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "buyprice").ToString() != string.Empty)
                _Buyprice = Double.Parse((dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "buyprice")).ToString());

            if (dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "saleprice").ToString() != string.Empty)
                _Saleprice = Double.Parse((dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "saleprice")).ToString());

            if (dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "baseprice").ToString() != string.Empty)
                _BasePrice = Double.Parse((dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "baseprice")).ToString());

            if (dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "min_optimum_qty").ToString() != string.Empty)
                _Min_optimum_qty = Double.Parse((dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "min_optimum_qty")).ToString());

            if (dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "max_optimum_qty").ToString() != string.Empty)
                _Max_optimum_qty = Double.Parse((dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "max_optimum_qty")).ToString());

            // Both quantities are loaded as 0. They are kept per storehouse (product_loadplace) and
            // this screen has no storehouse, so an entered value cannot be saved: the edit is refused,
            // and the caller shows the save failure and restores the cell.
            if (_Min_optimum_qty != 0 || _Max_optimum_qty != 0)
            {
                return false;
            }


            // These text cells are read without an empty check, and their text is passed on as is.
            string _Pce_Bcode1 = ((dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "pce_bcode1"))).ToString();    // 제조국
            string _MakerName = ((dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "maker_code_name"))).ToString(); // 제조사
            string _ProdRemarks = ((dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "prod_remarks"))).ToString(); // 비고

            // The hidden flags are read only when the Talderio815 add-on is on, and those cells must
            // then hold "True" or "False" for bool.Parse.
            if (GVar.ConfigDB.AddonTalderio815 == true)
            {
                _Hidden = bool.Parse((dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "hidden").ToString()));
                _EOrd_Hidden = bool.Parse((dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "eord_hidden").ToString()));
            }                                                               


            // Values go into the in-memory row before the add-on flags and before the database
            // write, so the update below sends the row with all of them applied.
            if (this.AssignData_Product(_Code, _Code2, _Packqty, _Buyprice, _Saleprice, _BasePrice, _Pce_Bcode1, _MakerName, _ProdRemarks, _Min_optimum_qty, _Max_optimum_qty, productPosition) == false)
            {
                return false;
            }

            // The add-on is checked again here because the flag method itself returns false when
            // the add-on is off, which would fail the save.
            if (GVar.ConfigDB.AddonTalderio815 == true)
            {
                if (this.AssignData_Product_Talderio815(productPosition, _Hidden, _EOrd_Hidden) == false)
                {
                    return false;
                }
            }


            // DbUpdate_Product stamps the current user in data_updater before sending the row.
            if (this.DbUpdate_Product(productPosition) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies the parsed values into the m_dtTable row at _Row through TableBase.ChangedAssign,
        /// taking ocode from the logged-in user's office code rather than from the grid. The two
        /// optimum quantities are accepted but not written, and no path returns false.
        /// </summary>
        private bool AssignData_Product(int _Code, string _Code2, int _Packqty, double _Buyprice, double _Saleprice, double _BasePrice, string _Pce_Bcode1, string _MakerName, string _ProdRemarks, double _Min_optimum_qty, double _Max_optimum_qty, int _Row)
        {
            var row = m_dtTable.Rows[_Row];

            TableBase.ChangedAssign(row, "code", _Code);                    // 상품코드
            TableBase.ChangedAssign(row, "code2", _Code2);                  // 상품바코드
            TableBase.ChangedAssign(row, "ocode", GVar.LoginUser.OfficeCode);   // 회사코드
            TableBase.ChangedAssign(row, "packqty", _Packqty);              // 입수
            TableBase.ChangedAssign(row, "buyprice", _Buyprice);            // 매입가
            TableBase.ChangedAssign(row, "saleprice", _Saleprice);          // 판매가
            TableBase.ChangedAssign(row, "basePrice", _BasePrice);          // 기준가
            TableBase.ChangedAssign(row, "pce_Bcode1", _Pce_Bcode1);
            TableBase.ChangedAssign(row, "maker_code_name", _MakerName);
            TableBase.ChangedAssign(row, "prod_remarks", _ProdRemarks);

            return true;
        }


        /// <summary>
        /// Writes the two hidden flags into the m_dtTable row, each only when its grid column
        /// exists and its AllowEditing is exactly DefaultBoolean.True. A column left at Default or
        /// False is not assigned by this method.
        /// </summary>
        private bool AssignData_Product_Talderio815(int _row, bool _hidden, bool _eord_hidden)
        {           

            // Save_Product treats this false as a failed save.
            if (GVar.ConfigDB.AddonTalderio815 == false)
                return false;          

            var row = m_dtTable.Rows[_row];

            if (dataGrid1.Columns.GetColumnByFieldName("hidden") != null)
            {
                if (dataGrid1.Columns.GetColumnByFieldName("hidden").AllowEditing == DevExpress.Utils.DefaultBoolean.True)
                    TableBase.ChangedAssign(row, "hidden", _hidden);                // 구매처 단가표시
            }

            if (dataGrid1.Columns.GetColumnByFieldName("eord_hidden") != null)
            {
                if (dataGrid1.Columns.GetColumnByFieldName("eord_hidden").AllowEditing == DevExpress.Utils.DefaultBoolean.True)
                    TableBase.ChangedAssign(row, "eord_hidden", _eord_hidden);      // 온라인발주 표시
            }

            return true;
        }

        /// <summary>
        /// Saves the m_dtTable row at index _Row through UpdateRow_MutiPrice after stamping the
        /// current user's code, and returns that call's result unchanged.
        /// </summary>
        private bool DbUpdate_Product(int _Row)
        {
            m_dtTable.Rows[_Row]["data_updater"] = GVar.LoginUser.UserCode; // 업데이트한 계정
            return m_dbObject_Product.UpdateRow_MutiPrice(m_dtTable.Rows[_Row]);
        }

        /// <summary>
        /// Same as DbUpdate_Product, but it takes the DataRow itself, so the bulk loop can save
        /// rows taken from the grid's selected items without an index into m_dtTable.
        /// </summary>
        private bool DbUpdate_Product_nRow(DataRow _nRow)
        {
            _nRow["data_updater"] = GVar.LoginUser.UserCode; // 업데이트한 계정
            return m_dbObject_Product.UpdateRow_MutiPrice(_nRow);
        }

        /// <summary>
        /// 단가 - 삭제
        /// </summary>
        private void btnTotalDelete_Click(object sender, RoutedEventArgs e)
        {
            // Deleting needs the DEL right for this screen; without it the click stops here.
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, false) == false)
            {
                return;
            }

            // The current column chooses which price table is deleted from, so a column and at
            // least one selected row are both required.
            if (dataGrid1.CurrentColumn.FieldName == string.Empty)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str05248);
                return;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            string FieldName = dataGrid1.CurrentColumn.FieldName;
            GridColumn CurrentColumn = dataGrid1.Columns[FieldName];

            if (CurrentColumn == null)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str05252, J3Main.Properties.Resources.Str01055);
                return;
            }

            // Every exit below clears this flag again, so the isselect and style changes made
            // during the action all happen while it is set.
            dataGrid1.isCellValueChangedNotEvent = true;
            //Convert Hax Decimal Color.
            Style OriginColumnCellStyle = CurrentColumn.CellStyle;
            Style CelectColumnCellStyle = dataGrid1.Columns["code"].CellStyle;
            // The selected handles are stored in SelectedrRows so that the same rows can be marked
            // before, and unmarked after, the dialog and database work.
            SelectedrRows = dataGrid1.GetSelectedRowHandles();
            BrushConverter bc = new BrushConverter();

            object NonActionCellColumnBackgroundColor = bc.ConvertFromString("#00FFFFFF");
            bool Result = false;

            // Keeps only the digits of the field name as the price-table suffix and removes them
            // from the name. For example "price3" gives suffix "3" and name "price", while
            // "baseprice" gives an empty suffix and stays as it is.
            string SetComumnText = Regex.Replace(FieldName, @"\D", "");

            if (SetComumnText != string.Empty)
            {
                FieldName = FieldName.Replace(SetComumnText, "");
            }

            // Only a price-table price column can be deleted from; any other column shows a
            // message and ends the action.
            if (FieldName == "price")
            {
                CurrentColumn.CellStyle = CelectColumnCellStyle;
                //단가표에 포함된 선택된 행은 처리될때까지 lock표시
                for (int i = 0; i < SelectedrRows.Length; i++)
                {
                    dataGrid1.SetCellValue(SelectedrRows[i], "isselect", "1");
                }

                // The default button is No, so the delete runs only on an explicit Yes. In both
                // cases the rows are unmarked and the column style is restored.
                if (MessageBox.Show(J3Main.Properties.Resources.Str05249 + "\n" + J3Main.Properties.Resources.Str05250, J3Main.Properties.Resources.Str01313, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
                {
                    // The suffix selects the nidx column that identifies each entry, so "3" reads
                    // nidx3.
                    Result = Delete_Multi_Price(SetComumnText);

                    CurrentColumn.CellStyle = OriginColumnCellStyle;
                    //단가표에 포함된 선택된 행은 처리완료되면 lock표시해제
                    for (int i = 0; i < SelectedrRows.Length; i++)
                    {
                        dataGrid1.SetCellValue(SelectedrRows[i], "isselect", "0");
                    }
                }
                else
                {
                    CurrentColumn.CellStyle = OriginColumnCellStyle;
                    //단가표에 포함된 선택된 행은 처리완료되면 lock표시해제
                    for (int i = 0; i < SelectedrRows.Length; i++)
                    {
                        dataGrid1.SetCellValue(SelectedrRows[i], "isselect", "0");
                    }
                    dataGrid1.isCellValueChangedNotEvent = false;
                    return;
                }
            }
            else
            {
                MessageBox.Show(J3Main.Properties.Resources.Str05252, J3Main.Properties.Resources.Str01055);
                dataGrid1.isCellValueChangedNotEvent = false;
                return;
            }

            // A failed delete shows the failure and skips the reload, leaving the grid as it was.
            if (Result == false)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_FAIL);
                dataGrid1.isCellValueChangedNotEvent = false;
                return;
            }
            else
            {
                // A successful delete reloads the grid by raising the query button's Click.
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }

            dataGrid1.isCellValueChangedNotEvent = false;
        }

        /// <summary>
        ///  단가 - 삭제
        /// </summary>
        private bool Delete_Multi_Price(string _MutilLine)
        {
            // For each selected row, deletes the stored entry whose key sits in the row's nidx
            // column for the given suffix. A row with an empty nidx has nothing stored and counts
            // as a success. The first failed delete stops the loop and is returned as false, and
            // the progress dialog advances once for each row finished.
            bool Result = false;
            int rowCount;
            int _Nidx;

            rowCount = dataGrid1.SelectedItems.Count;

            // 삭제소요 시간 오래걸리지 않습니다
            ProgressDialog dialog = new ProgressDialog();
            dialog.Show(Owner, Properties.Resources.Str05253, (double)rowCount);
            foreach (DataRowView gridView in dataGrid1.SelectedItems)
            {
                DataRow row = gridView.Row;

                if (row["nidx" + _MutilLine].ToString() != string.Empty)
                {
                    _Nidx = Int32.Parse(row["nidx" + _MutilLine].ToString());
                    Result = DataDelete(_Nidx);

                    if (Result == false)
                    {
                        break;
                    }
                }
                else
                {
                    Result = true;
                }

                dialog.Increase();
            }

            dialog.Close();

            return Result;
        }

        /// <summary>
        /// 단가 - 삭제
        /// </summary>
        private bool DataDelete(int _Nidx)
        {
            // Passes the key as text to m_dbObject.DeleteRow, returning false when that call fails
            // and true otherwise.
            string MultiPriceNidx = _Nidx.ToString();

            if (MultiPriceNidx == null)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_SELECT);
                return false;
            }

            if (m_dbObject.DeleteRow(MultiPriceNidx) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 단가 - 동일적용
        /// </summary>
        private void btnTotalSave_Click(object sender, RoutedEventArgs e)
        {
            // Bulk apply needs the INPUT right for this screen.
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false) == false)
            {
                return;
            }

            if (dataGrid1.CurrentColumn.FieldName == string.Empty)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str05251);
                return;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            string _sDefMType;       // 수불 구매 판매기준 다중단가표
            string FieldName = dataGrid1.CurrentColumn.FieldName;
            GridColumn CurrentColumn = dataGrid1.Columns[FieldName];

            if (CurrentColumn == null)
            {
                // 재고/단가항목을 선택하세요
                MessageBox.Show(J3Main.Properties.Resources.Str05251);
                return;
            }

            dataGrid1.isCellValueChangedNotEvent = true;
            //Convert Hax Decimal Color.
            Style OriginColumnCellStyle = CurrentColumn.CellStyle;
            Style CelectColumnCellStyle = dataGrid1.Columns["code"].CellStyle;
            SelectedrRows = dataGrid1.GetSelectedRowHandles();
            BrushConverter bc = new BrushConverter();

            object ActionCellBackGroundColor = bc.ConvertFromString("#FFE0FFE0");

            // The focused row is read with the full field name, before the suffix is stripped
            // below. For "price_type3" this gives the focused row's price_type3, which
            // Save_Totla_Multi_Price passes to the popup as the starting type.
            _sDefMType = GetRowDefMType(dataGrid1.View.FocusedRowHandle, FieldName);

            string SetComumnText = Regex.Replace(FieldName, @"\D", "");

            if (SetComumnText != string.Empty)
            {
                FieldName = FieldName.Replace(SetComumnText, "");
            }

            // With the agency licence only table price and price type can be bulk set. Otherwise
            // baseprice is also accepted.
            if (GVar.License.bWelrarioAgencyYn == true)
            {
                // Each accepted column is wrapped in the same mark, apply and unmark steps as the
                // delete action.
                if (FieldName == "price_type" || FieldName == "price")
                {
                    CurrentColumn.CellStyle = CelectColumnCellStyle;
                    //단가표에 포함된 선택된 행은 처리될때까지 lock표시
                    for (int i = 0; i < SelectedrRows.Length; i++)
                    {
                        dataGrid1.SetCellValue(SelectedrRows[i], "isselect", "1");
                    }

                    Save_Totla_Multi_Price(FieldName, SetComumnText, _sDefMType);

                    CurrentColumn.CellStyle = OriginColumnCellStyle;
                    //단가표에 포함된 선택된 행은 처리완료되면 lock표시해제
                    for (int i = 0; i < SelectedrRows.Length; i++)
                    {
                        dataGrid1.SetCellValue(SelectedrRows[i], "isselect", "0");
                    }
                }
                else
                {
                    // Other columns are rejected with a message naming the column's header.
                    MessageBox.Show(string.Format(J3Main.Properties.Resources.Str05254, dataGrid1.CurrentColumn.Header), J3Main.Properties.Resources.Str01055);
                }
            }
            else
            {
                // baseprice goes through Save_Total_Product, which saves product rows. price and
                // price_type go through Save_Totla_Multi_Price, which writes price-table entries.
                if (FieldName == "baseprice" || FieldName == "price_type" || FieldName == "price")
                {
                    //단가표에 선택된 행에 대해서 선택한 행 모두 값을 최대 값으로 바뀔 수 있도록
                    if (FieldName == "baseprice")
                    {
                        CurrentColumn.CellStyle = CelectColumnCellStyle;
                        //단가표에 포함된 선택된 행은 처리될때까지 lock표시
                        for (int i = 0; i < SelectedrRows.Length; i++)
                        {
                            dataGrid1.SetCellValue(SelectedrRows[i], "isselect", "1");
                        }

                        Save_Total_Product(FieldName);

                        CurrentColumn.CellStyle = OriginColumnCellStyle;
                        //단가표에 포함된 선택된 행은 처리완료되면 lock표시해제
                        for (int i = 0; i < SelectedrRows.Length; i++)
                        {
                            dataGrid1.SetCellValue(SelectedrRows[i], "isselect", "0");
                        }
                    }
                    else
                    {
                        CurrentColumn.CellStyle = CelectColumnCellStyle;
                        //단가표에 포함된 선택된 행은 처리될때까지 lock표시
                        for (int i = 0; i < SelectedrRows.Length; i++)
                        {
                            dataGrid1.SetCellValue(SelectedrRows[i], "isselect", "1");
                        }

                        Save_Totla_Multi_Price(FieldName, SetComumnText, _sDefMType);

                        CurrentColumn.CellStyle = OriginColumnCellStyle;
                        //단가표에 포함된 선택된 행은 처리완료되면 lock표시해제
                        for (int i = 0; i < SelectedrRows.Length; i++)
                        {
                            dataGrid1.SetCellValue(SelectedrRows[i], "isselect", "0");
                        }
                    }
                }
                else
                {
                    // Other columns are rejected with a message naming the column's header.
                    MessageBox.Show(string.Format(J3Main.Properties.Resources.Str05254, dataGrid1.CurrentColumn.Header), J3Main.Properties.Resources.Str01055);
                }
            }

            // Reached on every path after the flag was set, including rejected columns.
            dataGrid1.isCellValueChangedNotEvent = false;
        }

        /// <summary>
        /// Returns the text of _sKeyField in the grid row at _rowHandle, or null for a negative
        /// handle. The row behind the handle is expected to be a DataRowView.
        /// </summary>
        private string GetRowDefMType(int _rowHandle, string _sKeyField)
        {
            string DefMType = null;
            DataRowView rowView;

            if (_rowHandle < 0)
            {
                return null;
            }

            rowView = this.dataGrid1.GetRow(_rowHandle) as DataRowView;
            DefMType = rowView.Row[_sKeyField].ToString();

            return DefMType;
        }

        /// <summary>
        /// 단가 - 동일적용 ( 주로 재고쪽 컬럼 )
        /// </summary>
        private void Save_Total_Product(string _Column_Name)
        {
            // Asks for one value in the popup and confirms it. It then writes the value to
            // baseprice of each selected row and saves each row through DbUpdate_Product_nRow,
            // stopping at the first failure.
            bool Result = false;
            int rowCount;           // 선택된 전체 행 카운트
            double _ResultValue = 0;          // 팝업창에서 사용시 입력한 값을 포함하고 있는 변수

            rowCount = dataGrid1.SelectedItems.Count;

            // 단가 - 동일적용 ( 주로 재고쪽 컬럼 )
            MultiPricePopUpWindow subForm = new MultiPricePopUpWindow(MultiPricePopUpWindow.MultPriceType.SAVE, false);

            // Closing the popup without OK, or answering anything but Yes to the confirmation,
            // ends the method with no changes.
            if (subForm.ShowDialog() == true)
            {
                _ResultValue = subForm.ResultBox_SaveDate;

                if (MessageBox.Show(string.Format(J3Main.Properties.Resources.Str05266, _ResultValue.ToString()), J3Main.Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                {
                    return;
                }
            }
            else
            {
                return;
            }

            // 일괄 적용시
            // 프로그래스다이얼로그를 사용하여
            // 배치 실행하면서 작업을 하도록 변경함.
            ProgressDialog dialog = new ProgressDialog();
            dialog.Show(Owner, Properties.Resources.Str04182, (double)rowCount);

            foreach (DataRowView gridView in dataGrid1.SelectedItems)
            {
                DataRow gridRow = gridView.Row;

                // 한 개의 컬럼만 동시에 바꿀 수 있게 변경 (기준가)
                if (_Column_Name == "baseprice")
                {
                    gridRow["baseprice"] = _ResultValue;
                }
                // AcceptChanges marks the row as unchanged in its DataTable before the row is
                // passed to the update call.
                gridRow.AcceptChanges();
                Result = DbUpdate_Product_nRow(gridRow);

                dialog.Increase();

                if (Result == false)
                {
                    break;
                }
            }

            dialog.Close();

            // On failure only the message is shown. On success a short floating message appears
            // and the grid is reloaded.
            if (Result == false)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL);
                return;
            }
            else
            {
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        /// <summary>
        /// Applies one value to the price or price_type of the chosen price table for every
        /// selected row. Rows with a non-empty nidx go through DbUpdate and rows without one
        /// through DbInsert; for price_type, rows without one are counted as done without any call.
        /// The other fields come from each row's own suffixed columns, so suffix "3" reads ocode3,
        /// biztype3, seq3, price3 and price_type3.
        /// </summary>
        private void Save_Totla_Multi_Price(string _Column_Name, string _Columns_Last_Char, string _sDefMType)
        {
            bool Result = false;

            int rowCount;           // 선택된 전체 행 카운트
            double _ResultValue = 0;          // 팝업창에서 사용시 입력한 값을 포함하고 있는 변수
            bool bDanyn = false;    // 단가 컬럼을 선택시 true

            rowCount = dataGrid1.SelectedItems.Count;

            // 팝업창에서 단가일 경우 정수만.
            if (_Column_Name == "baseprice" || _Column_Name == "price")
            {
                // baseprice and price set bDanyn, which the popup receives as its second argument.
                bDanyn = true;
            }

            // 단가 - 동일적용 ( 주로 단가쪽 컬럼 )
            MultiPricePopUpWindow subForm = new MultiPricePopUpWindow(MultiPricePopUpWindow.MultPriceType.SAVE, bDanyn);

            // For price_type the popup also gets the focused row's current type as an integer, so
            // _sDefMType must then hold a whole number for Int32.Parse.
            if (_Column_Name == "price_type")
            {
                subForm.M_DefMType = true;
                subForm.M_iDefMType = Int32.Parse(_sDefMType);
            }
            else
            {
                subForm.M_DefMType = false;
            }

            if (subForm.ShowDialog() == true)
            {
                _ResultValue = subForm.ResultBox_SaveDate;

                string str = string.Empty;

                // Builds the confirmation text. For price_type the value is shown as a symbol: 0
                // as the text of Str05268, 1 as "+", and anything else as "%". For other columns
                // the number itself is shown.
                if (_Column_Name == "price_type")
                {
                    if (_ResultValue == 0)
                    {
                        str = J3Main.Properties.Resources.Str05268;
                    }
                    else if (_ResultValue == 1)
                    {
                        str = "+";
                    }
                    else
                    {
                        str = "%";
                    }
                }
                else
                {
                    str = _ResultValue.ToString();
                }

                if (MessageBox.Show(string.Format(J3Main.Properties.Resources.Str05266, str), J3Main.Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                {
                    return;
                }
            }
            else
            {
                return;
            }
        
            // 일괄 적용시
            // 프로그래스다이얼로그를 사용하여
            // 배치 실행하면서 작업을 하도록 변경함.
            ProgressDialog dialog = new ProgressDialog();
            dialog.Show(Owner, J3Main.Properties.Resources.Str04182, (double)rowCount);

            foreach (DataRowView gridView in dataGrid1.SelectedItems)
            {
                // Each row starts from nidx 0 and price 0, so an empty nidx or price cell means no
                // stored entry or a zero price.
                int _Nidx = 0;
                double _Price = 0;


                _Nidx = 0;
                DataRow gridRow = gridView.Row;

                int _Code = Int32.Parse(gridRow["code"].ToString());

                if (gridRow["nidx" + _Columns_Last_Char].ToString() != string.Empty)
                {
                    _Nidx = Int32.Parse(gridRow["nidx" + _Columns_Last_Char].ToString());
                }

                // The ocode, biztype, seq and price_type cells must hold integers, since they are
                // parsed without an empty check.
                int _OCode = Int32.Parse(gridRow["ocode" + _Columns_Last_Char].ToString());
                int _BizType = Int32.Parse(gridRow["biztype" + _Columns_Last_Char].ToString());
                int _Seq = Int32.Parse(gridRow["seq" + _Columns_Last_Char].ToString());

                if (gridRow["price" + _Columns_Last_Char].ToString() != string.Empty)
                {
                    _Price = Double.Parse(gridRow["price" + _Columns_Last_Char].ToString());
                }

                Int32 _PriceType = Int32.Parse(gridRow["price_type" + _Columns_Last_Char].ToString());

                // 한 개의 컬럼만 동시에 바꿀 수 있게 변경 (판매단가표 / 구매단가표 / 다중단가표)
                if (_Column_Name == "price")
                {
                    _Price = _ResultValue;
                }
                if (_Column_Name == "price_type")
                {
                    // The popup value becomes an int through its text: 2 prints as "2" and parses,
                    // while a value with a fraction prints with a decimal point, which Int32.Parse
                    // does not accept.
                    _PriceType = Int32.Parse(_ResultValue.ToString());
                }

                // A false from AssignData stops the loop and is reported as a failed save.
                if (AssignData(_Code, _Nidx, _OCode, _BizType, _Seq, _Price, _PriceType) == false)
                {
                    Result = false;
                    break;
                }

                if (_Nidx == 0)
                {
                    // 신규 행은 단가유형 변경일 때 저장하지 않고 성공으로 처리
                    if( _Column_Name == "price_type" )
                        Result = true;
                    else
                        Result = DbInsert();
                }
                else
                {
                    Result = DbUpdate();
                }

                dialog.Increase();
            }

            dialog.Close();



            if (Result == false)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL);
                return;
            }
            else
            {
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

                // After the reload, the chosen type is also written into the price_type cell of
                // each handle in SelectedrRows, which were taken when the button was clicked.
                if (_Column_Name == "price_type")
                {
                    for (int i = 0; i < rowCount; i++)
                    {
                        dataGrid1.SetCellValue(SelectedrRows[i], "price_type" + _Columns_Last_Char, Int32.Parse(_ResultValue.ToString()));
                    }
                }
            }
        }

        /// <summary>
        /// 검색조회 - 상품군선택(재고별)
        /// </summary>
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // Opens the product category popup in search mode, owned by this screen's owner. On
            // OK, its Code2_Sub_Result becomes cmbProduct's selected value.
            ProductCategoryPopUpWindow subForm = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            subForm.Owner = Owner;

            if (subForm.ShowDialog() == true)
            {
                cmbProduct.SelectedValue = subForm.Code2_Sub_Result;
            }
        }

        /// <summary>
        /// 구매단가
        /// </summary>
        private void rdoBuy_Click(object sender, RoutedEventArgs e)
        {
            // Switches the screen to buy prices (Biz_type 0). It sets the panel colour, selects
            // the configured buy calculation base in cmbBasePrice, then calls MultiNumber_Setting
            // and reloads.
            Biz_type = 0;
            ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY);
            // m_bizmodePriceYn stays true while the combo index is set, so
            // cmbBasePrice_SelectionChanged returns at once instead of treating it as a user
            // change. The finally block clears it even if setting the index throws.
            m_bizmodePriceYn = true;

            try
            {
                // The configured value is matched by name. A name with no case leaves the current
                // index, which is still recorded below.
                switch (GVar.ConfigDB.BuyMultiPriceBaseType.ToString())
                {
                    case "BuyPrice":   // 0
                        cmbBasePrice.SelectedIndex = 0;
                        break;

                    case "SalePrice":  // 1
                        cmbBasePrice.SelectedIndex = 1;
                        break;

                    case "BasePrice":  // 2
                        cmbBasePrice.SelectedIndex = 2;
                        break;
                }

                // m_BasePricePosition is what the selection handler compares against to detect a
                // real change, and what it rolls back to.
                m_BasePricePosition = cmbBasePrice.SelectedIndex;
            }
            finally
            {
                m_bizmodePriceYn = false;
            }

            MultiNumber_Setting();

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// 판매단가
        /// </summary>
        private void rdoSale_Click(object sender, RoutedEventArgs e)
        {
            // Same as rdoBuy_Click, but for sale prices (Biz_type 1) and the sale calculation
            // base.
            Biz_type = 1;
            ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE);
            m_bizmodePriceYn = true;

            try
            {
                switch (GVar.ConfigDB.SaleMultiPriceBaseType.ToString())
                {
                    case "BuyPrice":   // 0
                        cmbBasePrice.SelectedIndex = 0;
                        break;

                    case "SalePrice":  // 1
                        cmbBasePrice.SelectedIndex = 1;
                        break;

                    case "BasePrice":  // 2
                        cmbBasePrice.SelectedIndex = 2;
                        break;
                }
                m_BasePricePosition = cmbBasePrice.SelectedIndex;
            }
            finally
            {
                m_bizmodePriceYn = false;
            }

            MultiNumber_Setting();
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// 단가 기준표를 바꾸었을 경우
        /// </summary>
        private void cmbBasePrice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips changes made during first load and the programmatic changes from the buy and
            // sale handlers.
            if (m_IsFirstLoad || m_bizmodePriceYn == true)
            {
                return;
            }

            // An empty RemovedItems means there was no previous selection, so initial selections
            // are ignored.
            if (e.RemovedItems.Count == 0 || cmbBasePrice.Items.Count == 0 || cmbBasePrice.SelectedIndex < 0)
            {
                return;
            }

            // This also keeps the rollbacks below from looping: setting the index back to
            // m_BasePricePosition raises this handler again, and it returns here.
            if (cmbBasePrice.SelectedIndex == m_BasePricePosition)
            {
                return;
            }

            // The base can be changed only when CheckDBConnectUserCount reports at most one
            // connection; otherwise the combo is reset.
            if (CheckDBConnectUserCount() > 1)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str10060, GMod.GetApplicationProductName());
                cmbBasePrice.SelectedIndex = m_BasePricePosition;
                return;
            }

            // Declining keeps the previous base by resetting the index.
            if (MsgBox.ShowYesNo(string.Format(J3Main.Properties.Resources.Str09283, ((System.Windows.Controls.ComboBoxItem)cmbBasePrice.SelectedItem).Content.ToString()), "") == System.Windows.MessageBoxResult.No)
            {
                cmbBasePrice.SelectedIndex = m_BasePricePosition;
                return;
            }

            // The index is stored as a config value and also cast to MultiPriceBaseType, so the
            // combo's item order must match the enum order used by the mode handlers: 0 BuyPrice,
            // 1 SalePrice, 2 BasePrice.
            if (Biz_type == 0)
            {
                GVar.ConfigDB.SetValue("다중단가계산기준Buy", cmbBasePrice.SelectedIndex.ToString());
                GVar.ConfigDB.BuyMultiPriceBaseType = (MultiPriceBaseType)cmbBasePrice.SelectedIndex;
            }
            else
            {
                GVar.ConfigDB.SetValue("다중단가계산기준Sale", cmbBasePrice.SelectedIndex.ToString());
                GVar.ConfigDB.SaleMultiPriceBaseType = (MultiPriceBaseType)cmbBasePrice.SelectedIndex;
            }
            // The index is also kept in the form settings. It then becomes the new rollback
            // position, and the grid is reloaded with the new base.
            m_cfgForm.SetValue("cmbBasePrice", cmbBasePrice.SelectedIndex.ToString());

            m_BasePricePosition = cmbBasePrice.SelectedIndex;

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
    }
}
