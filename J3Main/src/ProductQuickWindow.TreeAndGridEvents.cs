/*
 * Event handlers and helpers for the quick product window. They keep each grid row's qty and its
 * bowl/box/piece columns consistent and fill in default quantities when rows are checked. Filter
 * and sort controls save their state into m_cfgForm and re-run the search by raising a Click on
 * btnQuery. The category tree is built from two database queries and kept in step with cmbProduct.
 * Shared fields carry state between handlers: m_bAllSelected and m_bAllSelected_Real are set by
 * dataGrid1_SelectedItemChanged and read by dataGrid1_SelectionChanged, and m_NoSelTreeYn and
 * m_NoSelComboYn stop the tree and combo from re-triggering each other.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using J3Main.Modules;
using DevExpress.Xpf.Grid;
using MjWpfForms;
using System.Data.SqlClient;
using System.Speech.Recognition;
using System.Speech.Synthesis;
using J3Main.BaseClasses;

namespace J3Main {
    /// <summary>
    /// ProductQuickWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductQuickWindow : MdiChildCommon {
        /// <summary>
        /// Keeps qty and its unit breakdown in step after a grid cell edit. Editing qty recomputes
        /// bowl/box/piece from it. Editing bowl, box or piece rebuilds qty from all three and then
        /// recomputes the breakdown from that total. In both cases the row is checked when the
        /// resulting quantity is non-zero and unchecked when it is zero.
        /// </summary>
        private void dataview_CellValueChanged(object sender, CellValueChangedEventArgs e) {
            // Records the edited column's visible position in the shared iVisibleIndex field.
            iVisibleIndex = e.Column.VisibleIndex;
            #region 수량(qty) 변경
            if (e.Column.Name == "qty") {
                DataRow _row = ((DataRowView)e.Row).Row;
                // The new value is read from the event args rather than the row.
                double _dQty = GMod.ConvertToDouble(e.Value.ToString());    // 변경한 수량
                int _iPackQty = GMod.ConvertToInt(_row["packqty"].ToString());
                int _iBowlPackQty = GMod.ConvertToInt(_row["bowlpackqty"].ToString());
                double _dBowl = 0, _dBox = 0, _dPiece = 0;

                // With bowls enabled, the quantity is split using both packqty and bowlpackqty.
                // Otherwise only packqty is used, and the bowl column is left untouched.
                if (GVar.IsBowlUse)
                {
                    GMod.CalculateQtyToBox(_dQty, _iPackQty, _iBowlPackQty, out _dBox, out _dBowl, out _dPiece);
                    _row["bowl"] = _dBowl;
                    _row["box"] = _dBox;
                    _row["piece"] = _dPiece;
                }
                else
                {
                    GMod.CalculateQtyToBox(_dQty, _iPackQty, out _dBox, out _dPiece);
                    _row["box"] = _dBox;
                    _row["piece"] = _dPiece;
                }
                //선택값으로 표시
                if (double.Parse(e.Value.ToString()) != 0)
                {
                    // Ties the row's check state to its quantity, so typing a quantity is enough
                    // to pick the product.
                    dataGrid1.SelectItem(e.RowHandle);
                }
                else
                {
                    dataGrid1.UnselectItem(e.RowHandle);
                }
            }
            #endregion
            #region 낱개(box, piece) 변경
            else if (e.Column.Name == "bowl" || e.Column.Name == "box" || e.Column.Name == "piece")
            {
                // Box, bowl and piece are stored in the row, so the total can be rebuilt from all
                // three after one of them changes.
                DataRow _row = ((DataRowView)e.Row).Row;
                if (e.OldValue == e.Value)     // 예전값과 같으면 업데이트 하지 않음
                {
                    return;
                }

                int _iBowlPackQty = GMod.ConvertToInt(_row["bowlpackqty"].ToString());
                int _iPackQty = GMod.ConvertToInt(_row["packqty"].ToString());

                // A bowl count means nothing when the product has no bowl pack size, so the edit
                // is refused. A message is shown, the old value is written back, and focus returns
                // to the grid.
                if (e.Column.Name == "bowl" && _iBowlPackQty == 0)
                {
                    MsgBox.ShowInformation(this.Owner, Properties.Resources.Str05868, "");
                    _row[e.Column.Name] = e.OldValue;
                    dataGrid1.Focus();
                    return;
                }
                // Same guard for boxes: a box count cannot be entered when packqty is 0.
                if (e.Column.Name == "box" && _iPackQty == 0)
                {
                    MsgBox.ShowInformation(this.Owner, Properties.Resources.Str05869, "");
                    _row[e.Column.Name] = e.OldValue;
                    dataGrid1.Focus();
                    return;
                }
                // The new value is written before the three columns are read back, so the total
                // below includes the edit.
                _row[e.Column.Name] = e.Value;            // 업데이트
                double _dBowl = GMod.ConvertToDouble(_row["bowl"].ToString());
                double _dBox = GMod.ConvertToDouble(_row["box"].ToString());
                double _dPiece = GMod.ConvertToDouble(_row["piece"].ToString());
                double _dQty = 0;
                if (GVar.IsBowlUse)
                {
                    // Example: bowl 1 × bowlpackqty 24 + box 2 × packqty 6 + piece 3 gives qty 39.
                    // That total is then passed back through CalculateQtyToBox to produce the
                    // stored breakdown.
                    _dQty = _dBowl * _iBowlPackQty + _dBox * _iPackQty + _dPiece;       // 수량 계산
                    GMod.CalculateQtyToBox(_dQty, _iPackQty, _iBowlPackQty, out _dBox, out _dBowl, out _dPiece);
                }
                else
                {
                    _dQty = _dBox * _iPackQty + _dPiece;           // 수량 계산
                    GMod.CalculateQtyToBox(_dQty, _iPackQty, out _dBox, out _dPiece);
                }

                // Bowl is written only when bowls are in use, matching the branch that computed
                // it.
                if (GVar.IsBowlUse)
                {
                    _row["bowl"] = _dBowl;
                }
                _row["box"] = _dBox;
                _row["piece"] = _dPiece;
                _row["qty"] = _dQty;

                //선택값으로 표시
                if (_dQty != 0)
                {
                    // Selection again follows the recomputed total, not the single edited cell.
                    dataGrid1.SelectItem(e.RowHandle);
                }
                else
                {
                    dataGrid1.UnselectItem(e.RowHandle);
                }
            }
            #endregion
        }

        /// <summary>
        /// Handles grid check changes. A negative ControllerRow means the header "select all"
        /// checkbox changed. That case either gives default quantities to rows still at 0 or sets
        /// every row's qty to 0, depending on the flags kept by dataGrid1_SelectedItemChanged. Add
        /// and Remove actions handle one row checked or unchecked. The window title is refreshed at
        /// the end with the number of selected rows.
        /// </summary>
        private void dataGrid1_SelectionChanged(object sender, GridSelectionChangedEventArgs e) {
            this.dataGrid1.GetRow(e.ControllerRow);
            if (e.ControllerRow < 0)    // 헤더행, 체크박스 체크/해제 변경
            {
                // The grid must be bound to a DataTable; with no source there is nothing to
                // update.
                DataTable _dt = (DataTable)dataGrid1.ItemsSource;
                if (_dt == null)
                {
                    return;
                }
                int _iRowCnt = _dt.Rows.Count;

                // m_bAllSelected means at least one row is selected. m_bAllSelected_Real means
                // every row in m_helper.m_dtTable is selected.
                if (m_bAllSelected)     // 전체 선택
                {
                    if (m_bAllSelected_Real)     // 명확히 선택
                    {   // [전체 선택] 체크 표시는 사용하지 않도록 한다
                        // A result set without a qty column cannot take quantities, so nothing is
                        // changed.
                        if (!_dt.Columns.Contains("qty")) return;

                        for (int i = 0; i < _iRowCnt; i++)
                        {
                            dataGrid1.GetRow(i);
                            DataRow _row = _dt.Rows[i];
                            // Only rows still at 0 get a default, so quantities already entered
                            // are kept.
                            if (double.Parse(_row["qty"].ToString()) == 0)
                            {
                                // A row whose piece barcode equals the search text gets a quantity
                                // of one piece.
                                if (_row["pce_bcode1"].ToString() == txtFind.Text ||
                                    _row["pce_bcode2"].ToString() == txtFind.Text ||
                                    _row["pce_bcode3"].ToString() == txtFind.Text)
                                {
                                    _row["qty"] = 1;
                                }
                                else if (_row["box_bcode1"].ToString() == txtFind.Text ||
                                    _row["box_bcode2"].ToString() == txtFind.Text ||
                                    _row["box_bcode3"].ToString() == txtFind.Text)
                                {
                                    // A row matched by one of its box barcodes gets one box worth
                                    // of pieces. Example: packqty 12 gives qty 12. If packqty is 0
                                    // it falls back to 1.
                                    if (double.Parse(_row["packqty"].ToString()) != 0)
                                    {
                                        _row["qty"] = 1 * double.Parse(_row["packqty"].ToString());
                                    }
                                    else
                                    {
                                        _row["qty"] = 1;
                                    }
                                }
                                else
                                {
                                    // Other rows get one full pack only when packqty is non-zero,
                                    // the PC setting 기본수량낱개에적용 is "False", and boxes are in use.
                                    // Otherwise they get 1. IsQtyDefaultZero turns off every one
                                    // of these defaults and leaves qty at 0.
                                    if (double.Parse(_row["packqty"].ToString()) != 0 && GVar.ConfigPC.GetValue("기본수량낱개에적용", "True") == "False")
                                    {
                                        if (GVar.IsBoxUse)
                                        {
                                            if (!m_parms.IsQtyDefaultZero)
                                            {
                                                _row["qty"] = 1 * double.Parse(_row["packqty"].ToString());
                                            }
                                        }
                                        else
                                        {
                                            if (!m_parms.IsQtyDefaultZero)
                                            {
                                                _row["qty"] = 1;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (!m_parms.IsQtyDefaultZero)
                                        {
                                            _row["qty"] = 1;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A partial selection through the header only gives defaults when
                        // multi-select is allowed. When it runs, it walks the selected rows rather
                        // than the whole table.
                        if (!m_parms.IsAllowMultiSelect)
                        {
                            return;
                        }
                        foreach (DataRowView _drv in dataGrid1.SelectedItems)
                        {
                            DataRow _row = _drv.Row;
                            if (double.Parse(_row["qty"].ToString()) == 0)
                            {
                                // Same default rules as the select-all branch, without the barcode
                                // match.
                                if (double.Parse(_row["packqty"].ToString()) != 0 && GVar.ConfigPC.GetValue("기본수량낱개에적용", "True") == "False")
                                {
                                    if (GVar.IsBoxUse)
                                    {
                                        if (!m_parms.IsQtyDefaultZero)
                                        {
                                            _row["qty"] = 1 * double.Parse(_row["packqty"].ToString());
                                        }
                                    }
                                    else
                                    {
                                        if (!m_parms.IsQtyDefaultZero)
                                        {
                                            _row["qty"] = 1;
                                        }
                                    }
                                }
                                else
                                {
                                    if (!m_parms.IsQtyDefaultZero)
                                    {
                                        _row["qty"] = 1;
                                    }
                                }

                                int _iBowlPackQty = GMod.ConvertToInt(_row["bowlpackqty"].ToString());
                                int _iPackQty = GMod.ConvertToInt(_row["packqty"].ToString());
                                double _dBowl = 0, _dBox = 0, _dPiece = 0;

                                // After the default is set, the breakdown columns are recomputed
                                // from it so the row stays consistent.
                                if (GVar.IsBowlUse)
                                {
                                    // The breakdown here is computed from the qty just set.
                                    GMod.CalculateQtyToBox(GMod.ConvertToDouble(_row["qty"].ToString()), _iPackQty, _iBowlPackQty, out _dBox, out _dBowl, out _dPiece);
                                    _row["bowl"] = _dBowl;
                                    _row["box"] = _dBox;
                                    _row["piece"] = _dPiece;
                                }
                                else
                                {
                                    GMod.CalculateQtyToBox(GMod.ConvertToDouble(_row["qty"].ToString()), _iPackQty, out _dBox, out _dPiece);
                                    _row["box"] = _dBox;
                                    _row["piece"] = _dPiece;
                                }
                            }
                        }
                    }
                }
                else if (!m_bAllSelected)    // 전체 선택해제
                {
                    // Unchecking the header clears qty on every row. The bowl, box and piece
                    // columns are not touched here.
                    for (int i = 0; i < _iRowCnt; i++)
                    {
                        _dt.Rows[i]["qty"] = 0;
                    }
                }
            }
            else if (e.Action == System.ComponentModel.CollectionChangeAction.Add)   // 개별적으로 체크/해제
            {
                DataRowView _drv = this.dataGrid1.GetRow(e.ControllerRow) as DataRowView;
                // A single row being checked gets a default only while its qty text is exactly
                // "0".
                if (_drv.Row["qty"].ToString() == "0")
                {
                    // Under the 기본수량낱개에적용 = "False" setting, with a non-zero packqty and boxes in
                    // use, a checked row starts at one full pack. Example: packqty 6 gives qty 6.
                    if (double.Parse(_drv.Row["packqty"].ToString()) != 0 && GVar.ConfigPC.GetValue("기본수량낱개에적용", "True") == "False")  // 포장수량이 바이어 옵션에 따라....
                    {
                        if (GVar.IsBoxUse && !m_parms.IsQtyDefaultZero)
                        {
                            _drv.Row["qty"] = 1 * double.Parse(_drv.Row["packqty"].ToString());
                            // With bowls on, only the box column is filled, using
                            // GMod.DivisionOrMod on the quantity and packqty. Bowl and piece are
                            // left as they are in this branch.
                            if (GVar.IsBowlUse)
                            {
                                double _dQty = GMod.ConvertToDouble(_drv.Row["qty"].ToString());
                                int _iPackQty = GMod.ConvertToInt(_drv.Row["packqty"].ToString());
                                double _dBox = GMod.DivisionOrMod(_dQty, _iPackQty, 0, 0);
                                _drv.Row["box"] = _dBox;
                            }
                            else
                            {
                                double _dBox = 0, _dPiece = 0;
                                GMod.CalculateQtyToBox(GMod.ConvertToDouble(_drv.Row["qty"].ToString()), GMod.ConvertToInt(_drv.Row["packqty"].ToString()), out _dBox, out _dPiece);
                                _drv.Row["box"] = _dBox;
                                _drv.Row["piece"] = _dPiece;
                            }
                        }
                        else
                        {
                            // Otherwise the row starts at a single piece, so qty and piece are
                            // both 1.
                            if (!m_parms.IsQtyDefaultZero)
                            {
                                _drv.Row["qty"] = 1;
                                _drv.Row["piece"] = 1;
                            }
                        }
                        
                    }
                    else
                    {
                        // This is the single-piece default again, used when packqty is 0 or the
                        // setting does not ask for pack defaults.
                        if (!m_parms.IsQtyDefaultZero)
                        {
                            _drv.Row["qty"] = 1;
                            _drv.Row["piece"] = 1;
                        }
                    }
                }
            }
            else if (e.Action == System.ComponentModel.CollectionChangeAction.Remove)
            {
                // Unchecking one row clears its quantity and its whole unit breakdown.
                DataRowView _drv = this.dataGrid1.GetRow(e.ControllerRow) as DataRowView;
                _drv.Row["qty"] = 0;
                _drv.Row["box"] = 0;
                _drv.Row["bowl"] = 0;
                _drv.Row["piece"] = 0;
            }

            // The first title seen is cached in mTitle, so each update replaces the count suffix
            // instead of appending another one.
            if (mTitle == null)
                mTitle = Title;
            Title = mTitle + " | " + String.Format(Properties.Resources.Str05870, dataGrid1.SelectedItems.Count.ToString());
        }

        /// <summary>
        /// Keeps the flags that dataGrid1_SelectionChanged reads when the header checkbox changes.
        /// </summary>
        private void dataGrid1_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e) {
            // [전체] 선택의 지능
            int _iSelCnt = int.Parse(e.Source.SelectedItems.Count.ToString());
            // No selection clears both flags.
            if (_iSelCnt == 0)
            {
                m_bAllSelected = false;
                m_bAllSelected_Real = false;
            }
            else
            {
                m_bAllSelected = true;
                // A selection counts as a true "all" only when its size equals the number of rows
                // in m_helper.m_dtTable. Example: 5 of 5 rows sets m_bAllSelected_Real, while 4 of
                // 5 sets only m_bAllSelected.
                if (_iSelCnt == m_helper.m_dtTable.Rows.Count)
                {
                    m_bAllSelected_Real = true;
                }
                else
                {
                    m_bAllSelected_Real = false;
                }
            }
        }

        /// <summary>
        /// Saves the checkbox state under "chkSetOnly" and re-runs the search, so the filter takes
        /// effect at once.
        /// </summary>
        private void chkSetOnly_Click(object sender, RoutedEventArgs e) {
            m_cfgForm.SetValue("chkSetOnly", chkSetOnly.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        // 무역상품전용 [선택]
        private void chkTradeOnly_Click(object sender, RoutedEventArgs e) {
            // Saves the state under "chkTradeOnly" and re-runs the search, in the same way as
            // chkSetOnly_Click.
            m_cfgForm.SetValue("chkTradeOnly", chkTradeOnly.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
                
        // ==============================================================
        // BeginInvoke 를 이용해, 텍스트를 전체 선택하는 방식으로 바꾸었음
        // ==============================================================
        private void dataview_ShownEditor(object sender, EditorEventArgs e) {
            // The first editor shown after bShowEditorFirst is set is skipped. Every later editor
            // gets its text selected.
            if (bShowEditorFirst)
            {
                bShowEditorFirst = false;
                return;
            }
            // The editor is captured from the event args, so the queued action selects text in
            // that particular editor.
            Action act = () =>
            {
                e.Editor.SelectAll();
            };
            // The select-all is queued on the dispatcher, so it runs after the current event
            // processing ends.
            this.Dispatcher.BeginInvoke(act, null);
        }
        #region TreeView 
        /// <summary>
        /// Creates a new tree of objects
        /// </summary>
        private void RefreshTree() {
            // make sure we have fresh data 
            // and reset our id counter
            _currentId = 0;
            // The root is never shown, because the tree binds to its Children. Its one child _TDO0
            // is the top node and is also _dataList[0].
            _dataRoot = new TreeDataObject(0, Properties.Resources.Str05871, 0, 0, "", Visibility.Collapsed, false, "");
            _dataList = new ObservableCollection<TreeDataObject>();

            // _TDO0 sits at index 0 of _dataList. CreateAndAddNode attaches rows with no parent
            // there, because their parent number comes back as 0.
            TreeDataObject _TDO0 = new TreeDataObject(_currentId, Properties.Resources.Str05871, 0, 0, "", Visibility.Collapsed, false, "");
            _dataRoot.Children.Add(_TDO0);
            _dataList.Add(_TDO0);
            // This counter is advanced here but is not read again in this method.
            _currentId++;

            // bind our tree to our table
            trvProt.ItemsSource = _dataRoot.Children;

            // Create tree node
            CreateAndAddNode();
        }

        /// <summary>
        /// Creates a node within our tree and adds any children it contains
        /// </summary>
        private void CreateAndAddNode() {
            // Builds one query that returns each category with a parent_code equal to its parent's
            // 1-based position in a code2-ordered list. Because _dataList[0] is the top node and
            // nodes are appended in that same code2 order, _dataList[parent_code] is the parent's
            // node. This depends on a parent sorting before its children by code2.
            string _strQuery = string.Empty;
            _strQuery = "select b.code as code, ifnull(a.num,0) parent_code, b.code2 as code2,";  // num       
            _strQuery += " b.name, ";
            _strQuery += " b.lv as lv  from "; 

            // The derived table "a" numbers categories with the user variable @RN, in code2 order.
            // The joined "(SELECT @RN:=0)" resets the counter for each run.
            _strQuery += " (SELECT @RN:=@RN+1 AS NUM, PC.* from ( ";
            _strQuery += " SELECT a.code, a.code2 FROM  ";
            _strQuery += " (SELECT code, code2 ";
            _strQuery += " FROM product_category ";
            _strQuery += " where ";

            // The office filter applies only when office category view is on and
            // GetOfficeXProudctCateogry returns true for the logged-in office.
            bool _bOfficeXActive = false;

            if (m_bOfficePCategoryView)
            {
                if (J3Main.DbObject.ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode))
                {
                    _bOfficeXActive = true;
                }
            }
            // Under the office filter, a level 0 or level 1 category is kept only if the first 3
            // or 6 characters of its code2 match a category assigned to the office in
            // office_x_product_category.
            if (_bOfficeXActive)
            {
                _strQuery += " lv = 0 ";
                _strQuery += " AND ";
                _strQuery += " LEFT(code2,3) IN ( ";
                _strQuery += " SELECT ";
                _strQuery += " LEFT(code2,3) ";
                _strQuery += " FROM product_category ";
                _strQuery += " WHERE code IN ( ";
                _strQuery += " SELECT prod_cate_code AS code ";
                _strQuery += " FROM office_x_product_category ";
                _strQuery += " WHERE ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")) ";
                _strQuery += " union all  ";
                _strQuery += " SELECT code, code2 ";
                _strQuery += " FROM product_category ";
                _strQuery += " WHERE ";
                _strQuery += " lv = 1 ";
                _strQuery += " AND ";
                _strQuery += " LEFT(code2,6) IN ( ";
                _strQuery += " SELECT ";
                _strQuery += " LEFT(code2,6) ";
                _strQuery += " FROM product_category ";
                _strQuery += " WHERE code IN ( ";
                _strQuery += " SELECT prod_cate_code AS code ";
                _strQuery += " FROM office_x_product_category ";
                _strQuery += " WHERE ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")) ";
            }
            else
            {
                // Without the office filter, every level 0 and level 1 category is included.
                _strQuery += " lv <> 2 ";
            }
            // Level 2 categories are added after the upper levels. With office view on, they are
            // limited by an inner join to the office's assigned categories.
            _strQuery += " union all  ";
            _strQuery += " SELECT a.code, a.code2 ";
            _strQuery += " FROM product_category as a ";
            if (m_bOfficePCategoryView)
            {
                if (J3Main.DbObject.ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode))
                {
                    _strQuery += " INNER JOIN office_x_product_category as i ON a.code = i.prod_cate_code AND i.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                }
            }
            _strQuery += " where ";
            _strQuery += " a.lv = 2) AS a ";
            _strQuery += " order by a.code2 ASC ";
            _strQuery += " ) AS PC, (SELECT @RN:=0) AS R ) a  ";

            // The derived table "b" repeats the same category set with its real parent_code. The
            // right join keeps every b row and copies in the number of the "a" row whose code
            // matches that parent. An unmatched parent gives NULL, which the outer IFNULL turns
            // into 0.
            _strQuery += " right join (";
            _strQuery += " SELECT b.code, IFNULL(b.parent_code, 0) AS parent_code, b.code2, b.name, b.lv ";
            _strQuery += " FROM product_category b where ";
            if (_bOfficeXActive)
            {
                _strQuery += " b.lv = 0 ";
                _strQuery += " AND ";
                _strQuery += " LEFT(b.code2,3) IN ( ";
                _strQuery += " SELECT ";
                _strQuery += " LEFT(code2,3) ";
                _strQuery += " FROM product_category ";
                _strQuery += " WHERE code IN ( ";
                _strQuery += " SELECT prod_cate_code AS code ";
                _strQuery += " FROM office_x_product_category ";
                _strQuery += " WHERE ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")) ";
                _strQuery += " union all  ";
                _strQuery += " SELECT b.code, IFNULL(b.parent_code, 0) AS parent_code, b.code2, b.name, b.lv ";
                _strQuery += " FROM product_category AS b ";
                _strQuery += " WHERE ";
                _strQuery += " b.lv = 1 ";
                _strQuery += " AND ";
                _strQuery += " LEFT(b.code2,6) IN ( ";
                _strQuery += " SELECT ";
                _strQuery += " LEFT(code2,6) ";
                _strQuery += " FROM product_category ";
                _strQuery += " WHERE code IN ( ";
                _strQuery += " SELECT prod_cate_code AS code ";
                _strQuery += " FROM office_x_product_category ";
                _strQuery += " WHERE ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")) ";
            }
            else
            {
                _strQuery += " b.lv <> 2 ";
            }
            _strQuery += " UNION ALL ";
            _strQuery += " SELECT b.code, IFNULL(b.parent_code, 0) AS parent_code, b.code2, b.name, b.lv ";
            _strQuery += " FROM product_category as b  ";
            if (m_bOfficePCategoryView)
            {
                if (J3Main.DbObject.ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode))
                {
                    _strQuery += " INNER JOIN office_x_product_category as i on b.code = i.prod_cate_code and i.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                }
            }
            _strQuery += " where b.lv = 2";
            // The final order by code2 must match the numbering order above, so rows are added to
            // _dataList in the positions that parent_code points to.
            _strQuery += " ) as b on a.code = b.parent_code ";
            _strQuery += " order by b.code2 asc ";
            // 상품카테고리 명칭 
            System.Data.DataTable _dtPCate = GVar.Db.GetDataTable(_strQuery, true, false);

            #region 분류별 수량
            // Second query: the products visible to this office, excluding code 1 and hidden
            // products, used only to count products per category.
            _strQuery = " SELECT p.code, p.prod_cate_code FROM product_m AS p INNER JOIN product_d AS d";
            _strQuery += " ON p.code = d.pcode ";
            _strQuery += " WHERE p.code <> 1 ";
            _strQuery += " AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            _strQuery += string.Format(" AND p.hidden = {0}", 0.ToString());
            // With office product view on, products hidden for this office are also left out of
            // the counts.
            if (m_bOfficeProdView == true)
            {
                _strQuery += " AND d.hidden = 0";
            }
            System.Data.DataTable _dtPCount = GVar.Db.GetDataTable(_strQuery, true, false);      // 상품 테이블 조회
            #endregion

            // Without category data the tree keeps only the top node.
            if (_dtPCate != null)   // 상품 분류 데이터 있을 때 만 동작
            {
                int _iTest = 0;
                // go through the table adding all children to this node
                for (int i = 0; i < _dtPCate.Rows.Count; i++)
                {
                    _iTest = 0;
                    DataRow _row = _dtPCate.Rows[i];
                    // Only level 2 rows get a count. Example: a category with 12 matching products
                    // is shown as "Name[12]". The count is skipped when the product query returned
                    // no rows.
                    if (GMod.ConvertToInt(_row["lv"].ToString()) == 2)      // 중분류 수 표시
                    {
                        if (_dtPCount != null)
                        {
                            if (_dtPCount.Rows.Count > 0)
                            {
                                // DataTable.Compute counts the product rows whose prod_cate_code
                                // equals this category's code.
                                string _CntValue = _dtPCount.Compute("COUNT(code)", ((" prod_cate_code = " + _row["code"].ToString()))).ToString();
                                _row["name"] = _row["name"].ToString() + "[" + _CntValue + "]";
                            }
                        }
                    }
                    // parent_code is the parent's position, not its code, and it is used directly
                    // as an index into _dataList.
                    _iTest = int.Parse(_row["parent_code"].ToString());
                    // create a new tree node
                    TreeDataObject newItem = new TreeDataObject(int.Parse(_row["code"].ToString()), _row["name"].ToString(),
                                                    int.Parse(_row["lv"].ToString()), _iTest,
                                                    _row["code2"].ToString(), Visibility.Collapsed, false, "");
                    // add it at the right parent
                    _dataList[_iTest].Children.Add(newItem);
                    // Every node is appended, so later rows can use it as their parent by
                    // position.
                    _dataList.Add(newItem);

                } //for (int i = 0; i < _dtPCate.Rows.Count; i++)
            }
        }

        /// <summary>
        /// Gets index number from datatable
        /// </summary>
        /// <param name="_iKey">key value</param>
        /// <param name="_dtTable">table data source</param>
        /// <returns>index number</returns>
        private int GetParentNum(int _iKey, System.Data.DataTable _dtTable)
        {
            // Returns the 1-based position of the first row whose code equals _iKey. A key of 0,
            // or a key that is not found, returns 0. Example: a match at row index 4 returns 5.
            int _iIndex = 0;

            // 전체일 경우에는 0 을 넘겨준다.
            if (_iKey != 0)
            {
                // 배열이기에 원래 인덱서보다 1 작기때문에 + 1 한다.
                for (int i = 0; i < _dtTable.Rows.Count; i++)
                {
                    if (int.Parse(_dtTable.Rows[i]["code"].ToString()) == _iKey)
                    {
                        _iIndex = i + 1;
                        break;
                    }
                }
            }
            return _iIndex;
        }
        /// <summary>
        /// Expand All Node
        /// </summary>
        /// <param name="parentContainer"></param>
        private void ExpandSubContainers(ItemsControl parentContainer)
        {
            // Expands nodes down to the depth picked in cmbViewTree. Index 0 expands everything.
            // Any other index N expands only nodes whose lv is below N. Example: N = 2 opens
            // levels 0 and 1 and leaves level 2 nodes closed.
            int _iLv;
            int _iGrade = cmbViewTree.SelectedIndex;
            foreach (object _item in parentContainer.Items)
            {
                TreeViewItem currentContainer = parentContainer.ItemContainerGenerator.ContainerFromItem(_item) as TreeViewItem;
                _iLv = ((TreeDataObject)_item).lv;
                // Leaf nodes, and items whose containers have not been created yet, are skipped.
                if (currentContainer != null && currentContainer.Items.Count > 0)
                {
                    if (_iGrade == 0 || _iLv < _iGrade)       // 0: ((전체))일때
                    {
                        currentContainer.IsExpanded = true;
                        // Recursively expand/collapse subcontainers
                        if (currentContainer.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                        {
                            // The currentContainer's ItemContainerGenerator is not yet generated. Wait untill it's generated.
                            EventHandler eh = null;
                            // The handler is stored in eh before the body runs, so it can remove
                            // itself. It recurses only once the status reaches
                            // ContainersGenerated, then unsubscribes so it fires once.
                            eh = new EventHandler(delegate
                            {
                                if (currentContainer.ItemContainerGenerator.Status ==
                                    System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                                {
                                    ExpandSubContainers(currentContainer);
                                    currentContainer.ItemContainerGenerator.StatusChanged -= eh;
                                }
                            });
                            currentContainer.ItemContainerGenerator.StatusChanged += eh;
                        }
                        else
                        {
                            ExpandSubContainers(currentContainer);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collapse tree node
        /// </summary>
        /// <param name="parentContainer"></param>
        private void NotExpandSubContainers(ItemsControl parentContainer)
        {
            // Loop through all the child items of the specified ItemContainer
            foreach (object _item in parentContainer.Items)
            {
                // Collapses every node that has children. It uses the same wait-for-containers
                // pattern as ExpandSubContainers, so nodes whose containers are created later are
                // also reached.
                TreeViewItem currentContainer = parentContainer.ItemContainerGenerator.ContainerFromItem(_item) as TreeViewItem;
                if (currentContainer != null && currentContainer.Items.Count > 0)
                {
                    currentContainer.IsExpanded = false;
                    // Recursively expand/collapse subcontainers
                    if (currentContainer.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                    {
                        // The currentContainer's ItemContainerGenerator is not yet generated. Wait untill it's generated.
                        EventHandler eh = null;
                        eh = new EventHandler(delegate
                        {
                            if (currentContainer.ItemContainerGenerator.Status ==
                                System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                            {
                                NotExpandSubContainers(currentContainer);
                                currentContainer.ItemContainerGenerator.StatusChanged -= eh;
                            }
                        });
                        currentContainer.ItemContainerGenerator.StatusChanged += eh;
                    }
                    else
                    {
                        NotExpandSubContainers(currentContainer);
                    }
                }
            }
        }

        /// <summary>
        /// Find Specified Node
        /// </summary>
        /// <param name="parentContainer"></param>
        private void SearchExpandSubContainers(ItemsControl parentContainer)
        {
            // Expands every node that has children, at any depth, with no level limit. Nodes not
            // yet generated are handled through StatusChanged.
            foreach (object _item in parentContainer.Items)
            {
                TreeViewItem currentContainer = parentContainer.ItemContainerGenerator.ContainerFromItem(_item) as TreeViewItem;
                if (currentContainer != null && currentContainer.Items.Count > 0)
                {
                    currentContainer.IsExpanded = true;

                    if (currentContainer.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                    {
                        // The currentContainer's ItemContainerGenerator is not yet generated. Wait untill it's generated.
                        EventHandler eh = null;
                        eh = new EventHandler(delegate
                        {
                            if (currentContainer.ItemContainerGenerator.Status ==
                                System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                            {
                                SearchExpandSubContainers(currentContainer);
                                currentContainer.ItemContainerGenerator.StatusChanged -= eh;
                            }
                        });
                        currentContainer.ItemContainerGenerator.StatusChanged += eh;
                    }
                    else
                    {
                        SearchExpandSubContainers(currentContainer);
                    }
                }
            }
        }

        /// <summary>
        /// Find Specified Node Part
        /// </summary>
        /// <param name="CodeToFind"></param>
        private void FindFocus_M(string CodeToFind)
        {
            // "-1" is the value used for no specific category. The tree is fully collapsed and
            // then reopened to the cmbViewTree depth.
            if (CodeToFind == "-1")
            {
                NotExpandSubContainers(trvProt);
                ExpandSubContainers(trvProt);
                return;
            }

            // Combo values are 3, 6 or 9 character prefixes, so they are padded with '0' to 9
            // characters before comparing with self_code. Example: "101" becomes "101000000".
            CodeToFind = CodeToFind.PadRight(9, '0');
            foreach (object _item in trvProt.Items)
            {
                TreeViewItem _parentContainer = trvProt.ItemContainerGenerator.ContainerFromItem(_item) as TreeViewItem;
                if (_parentContainer != null)
                {
                    // The search starts from each top-level container. Items with no generated
                    // container are skipped.
                    FindFocus_D(_parentContainer, CodeToFind);
                }
            }
        }

        /// <summary>
        /// Find Specified Node Part
        /// </summary>
        /// <param name="items"></param>
        /// <param name="CodeToFind"></param>
        private void FindFocus_D(ItemsControl items, string CodeToFind)
        {
            // Walks the generated containers depth first and selects, expands and focuses every
            // node whose self_code equals the padded code. Only containers that already exist are
            // visited.
            foreach (object _item in items.Items)
            {
                ItemsControl _containerItem = items.ItemContainerGenerator.ContainerFromItem(_item) as ItemsControl;
                if (_containerItem != null)
                {
                    FindFocus_D(_containerItem, CodeToFind);
                }

                TreeViewItem _tvi = _containerItem as TreeViewItem;
                if (_tvi != null)
                {
                    // Header here is the bound TreeDataObject, since the tree is bound to those
                    // objects.
                    if ((_tvi.Header as TreeDataObject).self_code == CodeToFind)
                    {
                        _tvi.IsExpanded = true;
                        _tvi.IsSelected = true;
                        _tvi.Focus();
                    }
                }
            }
        }

        // 트리상태 [선택]
        private void expander1_Collapsed(object sender, RoutedEventArgs e) {
            // Saves whether the tree expander is open, then applies the width. The Expanded
            // handler below does the same.
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
            ExpanderTree();
        }

        // 트리상태 [선택]
        private void expander1_Expanded(object sender, RoutedEventArgs e) {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
            ExpanderTree();
        }

        // 트리상태 [선택] 설정값에 의한
        private void ExpanderTree() {
            // When the saved state is open, the tree column is 230 wide and the tree is built on
            // first use. When closed, the column shrinks to 8.
            if (bool.Parse(m_cfgForm.GetValue("expander1", false.ToString())))
            {
                cdf_Tree.Width = (GridLength)m_glc.ConvertFromString("230");      // Tree 넓이                
             // 상품분류 Tree. 
                if (trvProt.Items.Count == 0)
                {
                    // The tree is built only while trvProt is empty, so reopening the expander
                    // does not query again.
                    RefreshTree();
                    ExpandSubContainers(trvProt);
                }
            }
            else
            {
                cdf_Tree.Width = (GridLength)m_glc.ConvertFromString("8");      // (전체)만 보이게
            }
        }

        // 상품분류 Tree 선택(directly)
        private void trvProt_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {           

            // Tree 처리에 의해서 Combo 이동 시에는 아래 처리를 안한다.
            if (m_NoSelComboYn)
            {
                // Set while tree-driven code moves the combo, so the tree does not react to its
                // own change.
                return;
            }

            // Tree 선택확대 등으로 인하여 아래가 동작하면 안됨...
            if (m_NoSelTreeYn == true)
            {
                // This one-shot flag swallows the selection change caused by FindFocus_D setting
                // IsSelected, then clears itself.
                m_NoSelTreeYn = false;
                return;
            }

            // =================================
            // 아래는 실제 Tree 선택되었을 경우 임.
            // =================================
            TreeDataObject itemChild = trvProt.SelectedItem as TreeDataObject;

            // The selected node's self_code is trimmed to the prefix length for its level and used
            // as the combo value: 3 characters for level 0, 6 for level 1, 9 for level 2.
            string _strSelNum = itemChild.self_code.ToString();          // 상품(code)            
            int _iSelLv = itemChild.lv;
            // Raised before the combo and tree are changed, so any selection change they trigger
            // re-enters and returns early.
            m_NoSelTreeYn = true;

            // An empty self_code selects -1, the value used for no category filter.
            if (_strSelNum == "")
            {
                cmbProduct.SelectedValue = -1;
            }
            else
            {
                switch (_iSelLv)
                {
                    case 0:
                        _strSelNum = _strSelNum.Substring(0, 3);
                        break;
                    case 1:
                        _strSelNum = _strSelNum.Substring(0, 6);
                        break;
                    case 2:
                        _strSelNum = _strSelNum.Substring(0, 9);
                        break;
                }
                cmbProduct.SelectedValue = _strSelNum;
            }

            // If the combo rejected the value, the previously stored "cmbProduct" setting is kept.
            if (cmbProduct.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbProduct", cmbProduct.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbProduct", m_cfgForm.GetValue("cmbProduct", "-1"));
            }

            if (cmbProduct.SelectedValue != null)
            {
                // Re-runs the search with the new category, then re-selects and expands the
                // matching node from the stored value.
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                FindFocus_M(m_cfgForm.GetValue("cmbProduct", "-1").ToString());
            }
            // Cleared at the end, so the next real click on the tree is handled.
            m_NoSelTreeYn = false;
        }
        private void trvProt_PreviewKeyDown(object sender, KeyEventArgs e)     // Tree Enter 누를시 dataview로 이동
        {
            // Enter in the tree moves keyboard focus to the grid view.
            if (e.Key == Key.Return)
            {
                this.dataGrid1.View.Focus();
            }
        }
        #endregion

        private void dataGrid1_EndSorting(object sender, RoutedEventArgs e) {
            // Flags that the grid's sort order changed, for other code that checks bSortChanged.
            bSortChanged = true;
        }

        private void dataview_ColumnHeaderClick(object sender, ColumnHeaderClickEventArgs e) {
            // A header click records the column position and also counts as a sort change.
            iVisibleIndex = e.Column.VisibleIndex;
            bSortChanged = true;
        }

        private void chkSelectedOnly_Click(object sender, RoutedEventArgs e) {
            // While "selected only" is checked, the five text filters are blanked for one search
            // and then restored. The query runs without them, but the user's entries are kept.
            if (chkSelectedOnly.IsChecked == true)
            {
                #region 다른 조건 사용 못 하게
                string txtFind_s = txtFind.Text;
                txtFind.Text = string.Empty;
                string txtPname_s = txtPname.Text;
                txtPname.Text = string.Empty;
                string txtPnorm_s = txtPnorm.Text;
                txtPnorm.Text = string.Empty;
                string txtRemarks_s = txtRemarks.Text;
                txtRemarks.Text = string.Empty;
                string txtLoadplace_s = txtLoadplace.Text;
                txtLoadplace.Text = string.Empty;

                // RaiseEvent runs the Click handlers synchronously, so the query reads the blank
                // boxes before they are restored below.
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

                txtFind.Text = txtFind_s;
                txtPname.Text = txtPname_s;
                txtPnorm.Text = txtPnorm_s;
                txtRemarks.Text = txtRemarks_s;
                txtLoadplace.Text = txtLoadplace_s;
                #endregion
            }
            else
            {
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
            
        }

        private void dataview_GotFocus(object sender, RoutedEventArgs e) {
            // Opens an editor automatically once, when the grid gets focus with rows loaded and no
            // editor active. bGotFocusFirst stops it from repeating.
            if (m_helper.m_dtTable != null && m_helper.m_dtTable.Rows.Count > 0 && !bGotFocusFirst)      // 맨 처음은 제외
            {
                if (dataview.ActiveEditor == null)
                {
                    dataview.ShowEditor();
                    bGotFocusFirst = true;
                }
            }
            
        }

        /// <summary>
        /// 정렬 방식 SelectionChanged
        /// </summary>
        private void cmbOrderBy_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // A change with no removed item is skipped, such as the first selection.
            if (e.RemovedItems.Count == 0) return;

            // 상품명병합이 체크된 상태에서 다른 기준을 변경 하는 부분 막기
            if (m_cfgForm.GetValue("상품명병합", "false") == true.ToString() && cmbOrderBy.SelectedIndex != 1)
            {
                // While the "상품명병합" setting is on, only order index 1 is allowed. Any other choice
                // is refused and the saved "정렬기준" index is put back.
                MsgBox.ShowInformation(this.Owner, Properties.Resources.Str05872, GMod.GetApplicationProductName());
                // The handler is detached while the index is reverted, so the revert does not
                // re-enter this method.
                cmbOrderBy.SelectionChanged -= new SelectionChangedEventHandler(cmbOrderBy_SelectionChanged);
                cmbOrderBy.SelectedIndex = int.Parse(m_cfgForm.GetValue("정렬기준", "0"));
                cmbOrderBy.SelectionChanged += new SelectionChangedEventHandler(cmbOrderBy_SelectionChanged);
            }
            else
            {
                // An accepted choice is saved under "정렬기준" and the search runs again.
                m_cfgForm.SetValue("정렬기준", cmbOrderBy.SelectedIndex.ToString());
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        private void txtPname_KeyDown(object sender, KeyEventArgs e) {
            // Enter runs the search. Marking the key handled stops it from reaching other
            // handlers.
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }
        private void txtPnorm_KeyDown(object sender, KeyEventArgs e) {
            // Enter runs the search from this box too, the same as txtPname_KeyDown.
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }
    }
}
