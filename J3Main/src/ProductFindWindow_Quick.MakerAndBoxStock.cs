/*
 * Backs a product search window: it searches a category tree by name, persists combo and checkbox
 * choices to the per-user form config (m_cfgForm), fetches an event price for the focused grid
 * row, routes focus to the configured secondary search box, and splits stock quantities in the
 * grid's data table (m_helper.m_dtTable) into box, bowl-box and piece counts. The flags
 * m_SearchMakerYn and m_bProductSYn keep the maker combo from starting a query while it is
 * refilled in code or right after options are reapplied. SetChangeOption compares the caller's new
 * parameters with the stored m_parms to decide whether ReLoaded and ReContentRendered must
 * re-query.
 */
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// ProductFindWindow_Quick.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductFindWindow_Quick : Window, IFindWindow
    {
        /// <summary>
        /// Walks the realized containers depth-first and selects and focuses each TreeViewItem
        /// whose header name equals textToFind, unless that name is one of m_ProductCategory.
        /// bHidden is set once per call and never reset, so after a category name matches, no later
        /// match at the same level is selected.
        /// </summary>
        private void FindAll(ItemsControl items, string textToFind)
        {
            bool bHidden = true;
                
            foreach (object item in items.Items)
            {
                // ContainerFromItem returns null for items whose containers are not generated yet,
                // such as children of collapsed nodes, so those subtrees are not searched.
                ItemsControl childControl = items.ItemContainerGenerator.ContainerFromItem(item) as ItemsControl;

                //Search recursively if child control exists
                if (childControl != null)
                {
                    FindAll(childControl, textToFind);
                }

                TreeViewItem tvi = childControl as TreeViewItem;
                if (tvi != null)
                {
                    // The header is read through dynamic, so at runtime it must expose a member
                    // called name or the comparison throws.
                    dynamic name = tvi.Header;

                    if (name.name == textToFind.ToString())
                    {
                        foreach (string categoryValue in m_ProductCategory)
                        {
                            if (name.name == categoryValue)
                            {
                                bHidden = false;
                            }
                        }

                        if (bHidden)
                        {
                            tvi.IsSelected = true;
                            tvi.Focus();
                        }
                    }
                }
            }
        }

        private void cmbViewTree_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means there was no previous selection, as on the first fill,
            // so nothing is saved or re-expanded.
            if (e.RemovedItems.Count == 0 || cmbViewTree.Items.Count == 0) return;

            if (cmbViewTree.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbViewTree", cmbViewTree.SelectedIndex.ToString());
            }
            else
            {
                // With nothing selected, the stored value is written back unchanged, defaulting to
                // "0".
                m_cfgForm.SetValue("cmbViewTree", m_cfgForm.GetValue("cmbViewTree", "0"));
            }

            // In this search mode the tree is collapsed and then re-expanded so it is shown again
            // under the newly chosen view.
            if (Search_type)
            {
                NotExpandSubContainers(trvProt);
                ExpandSubContainers(trvProt);
            }
        }

        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // Queued on the dispatcher so the price lookup runs after the cell button's click
            // handling has finished.
            this.Dispatcher.BeginInvoke(new Action(CellButtonClick), null);
        }

        private void CellButtonClick()
        {
            double price = 0;

            // A negative handle means no data row has focus, so there is nothing to price.
            if (dataGrid1.View.FocusedRowHandle < 0) return;

            DataRow curRow = (dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView).Row;

            this.Cursor = System.Windows.Input.Cursors.Wait;
            // The row's code must parse as an int, or this throws before the cursor is restored.
            price = FnPrice.GetEventPrice(GVar.Db, int.Parse(curRow["code"].ToString()), m_parms.Ccode, m_parms.Ocode, m_parms.DealDate, m_parms.BizMode, true);
            this.Cursor = System.Windows.Input.Cursors.Arrow;            

            // -1 from the lookup is treated as no event price and shown as 0.
            if (price == -1) price = 0;
            // For example 1234.5 becomes "1,234.5" and 0 becomes "0"; up to five decimals are
            // kept, without trailing zeros.
            curRow["eventprice"] = String.Format("{0:#,##0.#####}", price);
            // AcceptChanges keeps the written price from counting as a pending row edit.
            curRow.AcceptChanges();

            //구매 수량 항목이 이벤트 가격 항목으로 바꼈으니 다음 항목으로 이동해 준다.
            dataview.MoveNextRow();
        }
        private void gdSplit1_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focus is redirected only while chkPriceHide is checked; otherwise the grid keeps it.
            if (chkPriceHide.IsChecked == true)
            {
                if (bool.Parse(m_cfgForm.GetValue("2차검색여부", false.ToString()))) //2차검색여부
                {
                    // The stored search kind picks the target box; a value outside 0 to 5 moves
                    // focus nowhere.
                    switch (GMod.ConvertToInt(m_cfgForm.GetValue("2차검색종류", "0"))) //2차검색종류
                    {
                        case 0: // 이름
                            txtPname.Focus();
                            break;

                        case 1: // 규격
                            txtPnorm.Focus();
                            break;

                        case 2: // 비고
                            txtRemarks.Focus();
                            break;

                        case 3: // 원산지
                            txtLoadplace.Focus();
                            break;

                        case 4: // 목록
                            // The grid gets focus only in multi-quantity view and only when the
                            // table has rows.
                            if (m_parms.IsMultiQtyView && m_helper.m_dtTable != null && m_helper.m_dtTable.Rows.Count > 0)
                            {
                                //포커스 강제 할당
                                dataGrid1.View.Focus();


                                //qty가 아닌 다른 값으로 지정하면 입력 포커스가 잦은 이동 방지 하기
                                dataGrid1.CurrentColumn = dataGrid1.Columns["qty"];


                                //포커스 혼란 방지
                                dataGrid1.View.Focusable = true;
                            }
                            break;

                        case 5: // 이미지
                            txtNameSearch.Focus();
                            break;
                    }
                }
                else
                {
                    txtFind.Focus();
                }
            }
        }

        private void chkShowRectangle_Click(object sender, RoutedEventArgs e)
        {
            // The checkbox state is saved first, so the next window load restores the same
            // selection mode.
            m_cfgForm.SetValue("chkShowRectangle", chkShowRectangle.IsChecked.ToString());

            if (chkShowRectangle.IsChecked == true)
            {
                // Checked means whole-row selection, and a click outside the checkbox selector
                // clears the selection.
                dataGrid1.SelectionMode = MultiSelectMode.Row;
                dataview.RetainSelectionOnClickOutsideCheckBoxSelector = false;
            }
            else
            {
                dataGrid1.SelectionMode = MultiSelectMode.Cell;
                dataview.RetainSelectionOnClickOutsideCheckBoxSelector = true;
            }
        }

        /// <summary>
        /// An empty _code recomputes every row; otherwise only the first row whose code matches is
        /// updated. Nothing happens until the table exists and has a jqty column.
        /// </summary>
        private void CalculateStockQtyToBox(string _code = "")
        {
            if (m_helper.m_dtTable == null) return;
            if (!m_helper.m_dtTable.Columns.Contains("jqty")) return;

            // Stock is refreshed before the split so the box counts use current jqty values.
            RefreshSheetStock(_code);

            bool bIsStockMinusNone = false;
            if (m_cfgForm_Parent != null)
            {
                // The parent-specific config wins, falling back to this form's value and then to
                // false; bool.Parse throws on any other stored text.
                bIsStockMinusNone = bool.Parse(m_cfgForm_Parent.GetValue("재고0제외", m_cfgForm.GetValue("재고0제외", false.ToString())));
            }
            else
            {
                bIsStockMinusNone = bool.Parse(m_cfgForm.GetValue("재고0제외", false.ToString()));
            }

            if (bIsStockMinusNone)
            {
                // Only rows whose jqty is exactly 0 are removed; negative stock stays.
                DataRow[] rows = m_helper.m_dtTable.Select("jqty = 0");

                // m_bBtnSelectYn is true only while these rows are being removed.
                m_bBtnSelectYn = true;

                // The rows were collected by Select first, so removing them does not disturb this
                // loop.
                foreach (DataRow row in rows)
                {
                    m_helper.m_dtTable.Rows.Remove(row);
                }

                m_bBtnSelectYn = false;
            }

            int i = 0;
            double iJQty = 0;
            double iBowlBoxQty = 0;
            double iBoxQty = 0;
            double iPieceQty = 0;
            int iBowlPackQty = 0;
            int iPackQty = 0;

            if (_code == "")
            {
                for (i = 0; i < m_helper.m_dtTable.Rows.Count; i++)
                {
                    iJQty = 0;
                    iBowlBoxQty = 0;
                    iBoxQty = 0;
                    iPieceQty = 0;
                    iBowlPackQty = 0;
                    iPackQty = 0;

                    DataRow row = m_helper.m_dtTable.Rows[i];

                    // jqty must parse as a double; bowlpackqty and packqty go through
                    // ConvertToInt.
                    iJQty = double.Parse(row["jqty"].ToString()); //전체수량
                    iBowlPackQty = GMod.ConvertToInt(row["bowlpackqty"].ToString()); //사발입수량
                    iPackQty = GMod.ConvertToInt(row["packqty"].ToString()); //묶음수량

                    // With bowl units on, the total is split three ways and bowl_jqty is also
                    // written; otherwise only box and piece counts are set.
                    if (GVar.IsBowlUse)
                    {
                        GMod.CalculateQtyToBox(iJQty, iPackQty, iBowlPackQty, out iBoxQty, out iBowlBoxQty, out iPieceQty); //사발박스계산

                        row["bowl_jqty"] = iBowlBoxQty; //사발박스수량
                        row["box_jqty"] = iBoxQty;  //박스수량
                        row["piece_jqty"] = iPieceQty; //낱개수량
                    }
                    else
                    {
                        GMod.CalculateQtyToBox(iJQty, iPackQty, out iBoxQty, out iPieceQty); //박스계산                    

                        row["box_jqty"] = iBoxQty;  //박스수량
                        row["piece_jqty"] = iPieceQty; //낱개수량
                    }

                    // AcceptChanges marks the computed columns as unchanged data rather than user
                    // edits.
                    row.AcceptChanges();
                }
                return;
            }

            // _code goes unquoted into the filter expression, so it must be a numeric literal for
            // the match to work.
            DataRow[] filteredRows = m_helper.m_dtTable.Select("code = " + _code); //필터링된 행들
            if (filteredRows.Length == 0) return;

            iJQty = double.Parse(filteredRows[0]["jqty"].ToString()); //전체수량
            iBowlPackQty = GMod.ConvertToInt(filteredRows[0]["bowlpackqty"].ToString()); //사발입수량
            iPackQty = GMod.ConvertToInt(filteredRows[0]["packqty"].ToString()); //묶음수량

            if (GVar.IsBowlUse)
            {
                GMod.CalculateQtyToBox(iJQty, iPackQty, iBowlPackQty, out iBoxQty, out iBowlBoxQty, out iPieceQty); //사발박스계산

                filteredRows[0]["bowl_jqty"] = iBowlBoxQty; //사발박스수량
                filteredRows[0]["box_jqty"] = iBoxQty;  //박스수량
                filteredRows[0]["piece_jqty"] = iPieceQty; //낱개수량
            }
            else
            {
                GMod.CalculateQtyToBox(iJQty, iPackQty, out iBoxQty, out iPieceQty); //박스계산

                filteredRows[0]["box_jqty"] = iBoxQty;  //박스수량
                filteredRows[0]["piece_jqty"] = iPieceQty; //낱개수량
            }

            filteredRows[0].AcceptChanges();
        }

        private void btnShowRectangleHelp_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(this, "--블록지정기능--\n\n1. 좌측 순번이 나오는 필드에 마우스 드래그를\n   하면 상품을 다중선택 할 수 있습니다.\n\n2. Ctrl버튼 누른 채로는 마우스 드래그가 지원하지 않습니다. \n   Ctrl버튼 + 선택은 기존선택값을 유지하고\n   추가로 선택을 할수 있는 기능입니다.\n\n3. Shift버튼 누른 채로는 마우스 드래그가 지원하지 않습니다. \n   Shift버튼 + 선택시 범위선택이 가능합니다. ", "블록지정안내");
        }

        private void cmbMaker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // m_SearchMakerYn is false while btnMaker_S_Click refills the combo, so the refill
            // does not start a query.
            if (!m_SearchMakerYn) return;
            if (e.RemovedItems.Count == 0 || cmbMaker.Items.Count == 0) return;

            //입력중에는 콤보 선택해도 조회하지 않는다...
            if (GVar.ConfigDB.AddonAskjay && m_bIsTxtFindChanging) return;

            if (cmbMaker.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbMaker", cmbMaker.SelectedValue.ToString());
            }
            else
            {
                // With nothing selected, the stored maker is kept, defaulting to "-1".
                m_cfgForm.SetValue("cmbMaker", m_cfgForm.GetValue("cmbMaker", "-1"));
            }


            // SetChangeOption sets m_bProductSYn, so the first maker change after it only clears
            // the flag; otherwise raising the Click event runs the query button's handler.
            if (m_bProductSYn == false)
                btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            else
                m_bProductSYn = false;
        }

        private void visibleSetOfOfflineMode()
        {
            // Hidden rather than Collapsed, so the layout keeps the space these buttons used.
            btnAdd.Visibility = Visibility.Hidden;
            btnCopy.Visibility = Visibility.Hidden;
            btnEdit.Visibility = Visibility.Hidden;
            btnMaker_S.Visibility = Visibility.Hidden;
        }

        private void btnMaker_S_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is owned by this window's owner, not by this window.
            var wndMaker = new ProductMakerManageWindow(ProductMakerOrUnit.MAKER_MANGE, true);
            wndMaker.Owner = this.Owner;

            if (wndMaker.ShowDialog() == true)
            {
                // Automatic maker queries stay off until the combo is refilled, the new maker
                // selected and the sheet refreshed once.
                m_SearchMakerYn = false;

                // The list is reloaded with an ALL entry on top so the maker just added or edited
                // is present before it is selected.
                FillComboBoxUtil.Fill(this.cmbMaker, ProductMakerTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, cmbMaker.SelectedValue);
                cmbMaker.SelectedValue = wndMaker.Code_Result;
                
                m_cfgForm.SetValue("cmbMaker", wndMaker.Code_Result.ToString());

                RefreshSheet(false);

                m_SearchMakerYn = true;
            }
        }

        public void SetChangeOption(object _parms)
        {
            // The user and grid configs are reloaded on each call, so saved settings apply to the
            // reused window.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            this.m_bMPGridChangeYn = false;
            bool refreshByOption = false;
            bool refreshByOption_grid = false;
            m_bProductSYn = true;


            ProductFindWindow_Quick.Params parms;
            // A null argument is treated as default parameters with empty find text.
            if (_parms == null)
            {
                parms = new ProductFindWindow_Quick.Params("");
            }
            else
            {
                parms = (ProductFindWindow_Quick.Params)_parms;
            }

            //옵션변경시 1번째 품목으로 다시 되돌려줌..
            dataGrid1.UnselectAll();

            //Allalor 사업장이면 특정브랜드상품검색가능
            if (GVar.ConfigDB.AddonAllalor)
            {
                // With the Allalor add-on, a change of the brand-search flag forces a re-query and
                // is copied here, because the bulk copy below does not include it.
                if (m_parms.IsAllalorProdSerch != parms.IsAllalorProdSerch)
                {
                    refreshByOption = true;
                    m_parms.IsAllalorProdSerch = parms.IsAllalorProdSerch;
                }
                else if (m_parms.BizMode != parms.BizMode)
                {
                    refreshByOption = true;
                }
            }

            // A change of business mode, customer or office both re-queries and marks the grid for
            // a layout change; a change of Scode only re-queries.
            if (m_parms.BizMode != parms.BizMode)
            {
                refreshByOption = true;
                this.m_bMPGridChangeYn = true;
            }
            if (m_parms.Ccode != parms.Ccode)
            {
                refreshByOption = true;
                this.m_bMPGridChangeYn = true;
            }
            if (m_parms.Ocode != parms.Ocode)
            {
                refreshByOption = true;
                this.m_bMPGridChangeYn = true;
            }
            if (m_parms.Scode != parms.Scode)
            {
                refreshByOption = true;
            }

            // The new values are copied only after the comparisons above, which needed the old
            // ones. IsAllowMultiSelect and FindText are copied later for the same reason.
            m_parms.BizMode = parms.BizMode;
            m_parms.Ccode = parms.Ccode;
            m_parms.Ocode = parms.Ocode;
            m_parms.Scode = parms.Scode;
            m_parms.Event_Nidx = parms.Event_Nidx;
            m_parms.IsGetByBarCode = parms.IsGetByBarCode;
            m_parms.IsMultiQtyView = parms.IsMultiQtyView;
            m_parms.IsPosInput = parms.IsPosInput;
            m_parms.IsProdSetMulti = parms.IsProdSetMulti;
            m_parms.IsProdSetMulti_BoxManage2 = parms.IsProdSetMulti_BoxManage2;
            m_parms.IsProdSetNoSelect = parms.IsProdSetNoSelect;
            m_parms.IsQtyDefaultZero = parms.IsQtyDefaultZero;
            m_parms.IsRememberProd = parms.IsRememberProd;
            m_parms.IsShopLinkerYn = parms.IsShopLinkerYn;
            m_parms.IsShowBoxData = parms.IsShowBoxData;
            m_parms.IsShowHiddenData = parms.IsShowHiddenData;
            m_parms.IsShowSetData = parms.IsShowSetData;
            m_parms.IsAllowProdAddNew = parms.IsAllowProdAddNew;
            m_parms.DealDate = parms.DealDate;
            m_parms.m_FindResultReturn = parms.m_FindResultReturn;
            m_parms.sCallType = parms.sCallType;
            m_parms.IsPosYn = parms.IsPosYn;
            m_bPOS_YN = m_parms.IsPosYn;
            this.mIsStockMoveBox = parms.IsStockMoveBox;

            if (m_bPOS_YN)
            {
                dpMaker.Visibility = Visibility.Hidden;
                dpMaker_pos.Visibility = Visibility.Visible;
            }
            else
            {
                dpMaker.Visibility = Visibility.Visible;
                dpMaker_pos.Visibility = Visibility.Hidden;
            }

            // When no key value changed, clearing an earlier search or giving new find text
            // re-queries. Example: old "abc" and new "" re-queries; old "" and new "" does not.
            if (!refreshByOption) //다른 값이 변하지 않았다면.. 조건조회 했던 단어값이 다르면 재조회
            {
                if (m_parms.FindText != "" && parms.FindText == "")
                {
                    refreshByOption = true;
                }
                else if (parms.FindText != "")
                {
                    refreshByOption = true;
                }
                else
                {
                    refreshByOption = false;
                }



                if (m_parms.IsAllowMultiSelect != parms.IsAllowMultiSelect)
                {
                    refreshByOption = true;
                }

                // A table that was never loaded always needs a query.
                if (m_helper.m_dtTable == null)
                {
                    refreshByOption = true;
                }
            }

            // A change of the multi-select setting is passed to ReLoaded separately, so the grid
            // is rebuilt even when no re-query is needed.
            if (m_parms.IsAllowMultiSelect != parms.IsAllowMultiSelect)
            {
                refreshByOption_grid = true;
            }

            m_parms.IsAllowMultiSelect = parms.IsAllowMultiSelect;
            m_parms.FindText = parms.FindText;

            // A non-positive office code falls back to the logged-in user's office.
            if (m_parms.Ocode > 0)
            {
                m_iOcode = m_parms.Ocode;
            }
            else
            {
                m_iOcode = GVar.LoginUser.OfficeCode;
            }

           

            // The storehouse list is read after m_iOcode is set above.
            GetStorehousesType();

            // The view filters are reset on each option change.
            m_bAllSelected = false; //전체보기
            m_bAllSelected_Real = false; //실재고만 보기
            m_bFilterCCode = false; //buy테이블에 거래처별로 구매처가 등록된 상품만 보기

            // In buy mode, with the PC option on, a customer given and buy info visible, the list
            // is limited to that customer's products, but only if product_buy has rows for this
            // office and customer.
            if (m_parms.BizMode == BizMode.BUY && bool.Parse(GVar.ConfigPC.GetValue("주매입처상품만검색", "False"))
                 && m_parms.Ccode != 0 && GVar.Auth.IsVisibleCustBuyInfo)
            {
                if (GVar.Db.GetRowCount("product_buy", "ocode = " + GVar.LoginUser.OfficeCode.ToString() + " AND ccode = " + m_parms.Ccode.ToString()) > 0)
                    m_bFilterCCode = true;
            }

            // MDI 자식창에 Config 가 각각 설정되게 하기 위해 Form ID에 부모창 이름 추가 처리 
            m_parms.UseParentConfig = parms.UseParentConfig;
            m_parms.ParentName = parms.ParentName;

            // A parent-specific config lets each MDI child window keep separate settings; without
            // a parent name the form's own config is used.
            if (m_parms.UseParentConfig && !string.IsNullOrEmpty(m_parms.ParentName))
            {
                m_cfgForm_Parent = GMod.GetUserConfig(m_cfgForm.GetID() + "_" + m_parms.ParentName);
            }
            else
            {
                m_cfgForm_Parent = null;
            }

            ReLoaded(refreshByOption_grid);

            // m_bRefreshYn_Back can force a re-query but never cancels one already decided.
            if (m_bRefreshYn_Back) refreshByOption = m_bRefreshYn_Back;
            
            ReContentRendered(refreshByOption);
        }

    }
}
