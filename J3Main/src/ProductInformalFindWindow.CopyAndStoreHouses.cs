/*
 * Handles the product find window's copy button, its grid refresh after save windows report back,
 * its grid display options, and per-storehouse stock columns. Copy resolves one row key from the
 * focused or singly selected row and opens a save window in COPY mode, passing SaveWindowHandler
 * so the saved product and its linked boru and box products are refreshed in the grid. Storehouse
 * columns follow a fixed path: InitStoreHouses caches the office's storehouses in m_dtStoreHouses,
 * RefreshStoreHouses_DtTable adds matching "addstore_<code>" columns to m_helper.m_dtTable,
 * InDataStore fills them from stock_current, and RefreshStoreHouses builds grid columns bound to
 * the same names. InDataStore writes into those table columns, so RefreshStoreHouses_DtTable must
 * run first or the DataRow indexer throws. Settings such as column fixing, block selection, maker
 * filter and zero-stock hiding are saved in m_cfgForm or m_cfgForm_Parent and read back by the
 * query path.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MjLib;
using MjWpfControls;
using MjWpfForms.ZipCode;

using DevExpress.Xpf.Grid;

using J3Main.Modules;
using J3Main.BaseClasses;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// ProductInformalFindWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductInformalFindWindow : Window, IFindWindow
    {
        /// <summary>
        /// 복사 버튼 핸들러
        /// </summary>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            // The key comes from the focused row first; only when nothing is focused is the
            // checkbox selection used.
            string code = string.Empty;
            bool __isCurrentView = true;
            DataRow rowCurrent;

            // 먼저 현재 선택된 테이블로우로부터 키값영역 값을 가져옴
            code = this.GetRowKey(dataGrid1.View.FocusedRowHandle);

            // A null key means no row is focused. The fallback applies only when exactly one row
            // is checked, so the loop below runs once. It reads the "code" column directly rather
            // than m_dbObject.KeyField.
            if (code == null && dataGrid1.SelectedItems.Count == 1)
            {
                __isCurrentView = false;

                foreach (DataRowView rt in dataGrid1.SelectedItems)
                {
                    code = rt.Row["code"].ToString();
                }
            }

            // 취소 선택시 메시지 출력처리
            if (code == null)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_COPY_SELECT);
                return;
            }

            // The focused path turns the grid row handle into a list index and uses it as an index
            // into m_dtTable.Rows. The selection path looks the row up by key, which needs
            // m_dtTable to have a primary key.
            if (__isCurrentView == true)
            {
                rowCurrent = m_helper.m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(dataGrid1.View.FocusedRowHandle)];
            }
            else
            {
                rowCurrent = m_helper.m_dtTable.Rows.Find(code);
            }

            // A set_yn of "1" goes to the set-product save window, but only when m_bSetUseYn is
            // on; otherwise a message is shown. A value of "2" is refused with its own message.
            // Any other value, including empty, uses the ordinary product save window.
            if (rowCurrent["set_yn"].ToString() == "1")
            {
                if (m_bSetUseYn == true)
                {
                    bool? bQuery = null;
                    // SaveWindowHandler is handed to the dialog so it can refresh grid rows after
                    // a save. Both outcomes of the dialog simply return.
                    ProductSetSaveWindow lpw = new ProductSetSaveWindow(SaveMode.COPY, 1);
                    lpw.Owner = this.Owner;
                    lpw.Code = code;
                    lpw.CallerHandler = new SaveWindowDelegate(this.SaveWindowHandler);
                    bQuery = lpw.ShowDialog();

                    if (bQuery == null || bQuery == false)
                    {
                        // 사용자가 취소를 누른 경우
                        return;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str05874, J3Main.Properties.Resources.Str01055);
                    // 세트슷자형식의 상품은 관리할 수 없습니다. 전체를 복사할 수 없습니다.
                    return;
                }
            }
            else if (rowCurrent["set_yn"].ToString() == "2")
            {
                MessageBox.Show(J3Main.Properties.Resources.Str05873, J3Main.Properties.Resources.Str01055);

                // 대표형식의 상품은 관리할 수 없습니다. 전체를 복사할 수 없습니다.
                return;
            }
            else
            {
                bool? bQuery = null;

                // The plain product copy goes through ProductSaveWindow in COPY mode, with the
                // same callback used to refresh the grid.
                ProductSaveWindow fwnd = new ProductSaveWindow(SaveMode.COPY);
                fwnd.Owner = this.Owner;
                fwnd.Code = code;
                fwnd.CallerHandler = new SaveWindowDelegate(this.SaveWindowHandler);

                bQuery = fwnd.ShowDialog();

                if (bQuery == null || bQuery == false)
                {
                    // 사용자가 취소를 누른 경우
                    return;
                }

                string strCode_Boru = fwnd.Code_Boru;
                SaveMode saveMode_Boru = fwnd.m_saveMode_Boru;

                string strCode_Box = fwnd.Code_Box;
                SaveMode saveMode_Box = fwnd.m_saveMode_Box;
            }
        }

        /// <summary>
        /// Returns null for a negative handle, which callers treat as no row. Otherwise it returns
        /// the row's value in m_dbObject.KeyField as a string.
        /// </summary>
        private string GetRowKey(int _rowHandle)
        {
            if (_rowHandle < 0) return null;

            return ((dataGrid1.GetRow(_rowHandle) as DataRowView).Row[m_dbObject.KeyField]).ToString();
        }

        /// <summary>
        /// Called back by the save windows. It refreshes the saved row, then the rows named by its
        /// boru_code and box_code. Each linked row is refreshed as EDIT when m_dtTable already
        /// holds that code and as ADDNEW otherwise. For example, if product 1203 has boru_code 1500
        /// and 1500 is not in the grid, the call is RefreshSheetRow("1500", ADDNEW).
        /// </summary>
        private void SaveWindowHandler(string _code, SaveMode _saveMode)
        {
            // 현재 품목 라인 갱신
            this.RefreshSheetRow(_code, _saveMode);

            long lCode;
            // Linked products are looked up only when the code parses as a number. The parsed
            // value, not the raw string, is what goes into the SQL text.
            if (!long.TryParse(_code, out lCode)) return;

            string strRetCheck = "select boru_code from product_m where code = " + lCode.ToString();
            string strRetQuery = GVar.Db.ExecuteScalar(strRetCheck);
            // An empty or null scalar means no linked boru product, so only the saved row is
            // refreshed.
            if (strRetQuery != string.Empty && strRetQuery != null)
            {
                // 연결된 보루 품목 라인 갱신
                this.RefreshSheetRow(strRetQuery, m_helper.m_dtTable.Select("code = " + strRetQuery).Length > 0 ? SaveMode.EDIT : SaveMode.ADDNEW);
            }

            strRetCheck = "select box_code from product_m where code = " + lCode.ToString();
            string strRetQuery_Box = GVar.Db.ExecuteScalar(strRetCheck);
            if (strRetQuery_Box != string.Empty && strRetQuery_Box != null)
            {
                // 연결된 박스 품목 라인 갱신
                this.RefreshSheetRow(strRetQuery_Box, m_helper.m_dtTable.Select("code = " + strRetQuery_Box).Length > 0 ? SaveMode.EDIT : SaveMode.ADDNEW);
            }
        }

        /// <summary>
        /// 컬럼고정여부 체크박스
        /// </summary>
        private void chkFixColumn_Click(object sender, RoutedEventArgs e)
        {
            // Saves the state as the text of a nullable bool: "True", "False", or empty when
            // indeterminate. Only an exact true fixes the columns.
            m_cfgForm.SetValue("chkFixColumn", chkFixColumn.IsChecked.ToString());

            if (chkFixColumn.IsChecked == true)
            {
                SetFixColumn(true);
            }
            else
            {
                SetFixColumn(false);
            }
        }

        /// <summary>
        /// 컬럼 고정여부 설정
        /// </summary>
        /// <param name="_bFixYn"></param>
        private void SetFixColumn(bool _bFixYn)
        {
            // Pins or unpins the same ten columns. Each field name must exist as a grid column,
            // because GetColumnByFieldName returns null for an unknown name and the property set
            // would then fail.
            if (_bFixYn == true)
            {
                dataGrid1.Columns.GetColumnByFieldName("code").Fixed = FixedStyle.Left;
                dataGrid1.Columns.GetColumnByFieldName("code1").Fixed = FixedStyle.Left;
                dataGrid1.Columns.GetColumnByFieldName("qty").Fixed = FixedStyle.Left;
                dataGrid1.Columns.GetColumnByFieldName("code2").Fixed = FixedStyle.Left;
                dataGrid1.Columns.GetColumnByFieldName("prod_cate_code").Fixed = FixedStyle.Left;
                dataGrid1.Columns.GetColumnByFieldName("name").Fixed = FixedStyle.Left;
                dataGrid1.Columns.GetColumnByFieldName("norm").Fixed = FixedStyle.Left;
                dataGrid1.Columns.GetColumnByFieldName("box").Fixed = FixedStyle.Left;
                dataGrid1.Columns.GetColumnByFieldName("bowl").Fixed = FixedStyle.Left;
                dataGrid1.Columns.GetColumnByFieldName("piece").Fixed = FixedStyle.Left;
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("piece").Fixed = FixedStyle.None;
                dataGrid1.Columns.GetColumnByFieldName("bowl").Fixed = FixedStyle.None;
                dataGrid1.Columns.GetColumnByFieldName("box").Fixed = FixedStyle.None;
                dataGrid1.Columns.GetColumnByFieldName("norm").Fixed = FixedStyle.None;
                dataGrid1.Columns.GetColumnByFieldName("name").Fixed = FixedStyle.None;
                dataGrid1.Columns.GetColumnByFieldName("prod_cate_code").Fixed = FixedStyle.None;
                dataGrid1.Columns.GetColumnByFieldName("code2").Fixed = FixedStyle.None;
                dataGrid1.Columns.GetColumnByFieldName("qty").Fixed = FixedStyle.None;
                dataGrid1.Columns.GetColumnByFieldName("code1").Fixed = FixedStyle.None;
                dataGrid1.Columns.GetColumnByFieldName("code").Fixed = FixedStyle.None;
            }
        }

        /// <summary>
        /// WELRARIO 모드
        /// </summary>
        private void WelrarioModeChange()
        {
            // Does nothing unless the license carries the agency flag. When it does, the add and
            // copy buttons are both disabled and hidden.
            if (GVar.License.bWelrarioAgencyYn == false) return;

            btnAdd.IsEnabled = false;
            btnCopy.IsEnabled = false;

            // visibility
            btnAdd.Visibility = System.Windows.Visibility.Collapsed;
            btnCopy.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // BeginInvoke queues CellButtonClick on the dispatcher, so the price lookup runs after
            // the current click event has finished.
            Dispatcher.BeginInvoke(new Action(CellButtonClick));
        }
        private void CellButtonClick()
        {
            // 상품의 단가를 구해서 처리한다.
            double dEventPrice = 0;

            // Needs a focused data row whose "code" is an integer string, because Int32.Parse
            // throws otherwise.
            if (dataGrid1.View.FocusedRowHandle < 0) return;

            DataRow row = ((dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle)) as DataRowView).Row;

            this.Cursor = Cursors.Wait;

            // The event price depends on the window's customer, office, deal date and business
            // mode taken from m_parms.
            dEventPrice = FnPrice.GetEventPrice(GVar.Db, Int32.Parse(row["code"].ToString()), m_parms.Ccode, m_parms.Ocode, m_parms.DealDate, m_parms.BizMode, true);

            this.Cursor = Cursors.Arrow;

            // A result of -1 is shown as 0. The format groups thousands and keeps up to five
            // decimals, so 12345.5 becomes "12,345.5" and 1000 becomes "1,000".
            if (dEventPrice == -1) dEventPrice = 0;

            row["eventprice"] = string.Format("{0:#,##0.#####}", dEventPrice);
            // AcceptChanges keeps this display-only value from being seen as a pending edit. Focus
            // then moves to the next row, so repeated clicks walk down the grid.
            row.AcceptChanges();

            dataview.MoveNextRow();
        }

        private void chkShowRectangle_Click(object sender, RoutedEventArgs e)
        {
            // When checked, the grid uses MultiSelectMode.Row and clicking outside the checkbox
            // selector clears the selection. When unchecked, it uses MultipleRow and keeps the
            // selection. The state is saved for the next session.
            m_cfgForm.SetValue("chkShowRectangle", chkShowRectangle.IsChecked.ToString());

            if (chkShowRectangle.IsChecked == true)
            {
                dataGrid1.SelectionMode = MultiSelectMode.Row;
                dataview.RetainSelectionOnClickOutsideCheckBoxSelector = false;
            }
            else
            {
                dataGrid1.SelectionMode = MultiSelectMode.MultipleRow;
                dataview.RetainSelectionOnClickOutsideCheckBoxSelector = true;
            }
        }

        /// <summary> 낱개 재고를 박스, 낱개로 나타냅니다. </summary>
        private void CalculateStockQtyToBox(string _code = "")
        {
            // 기본검사
            if (m_helper.m_dtTable == null) return;
            // Does nothing when the table is not loaded or has no jqty column. Storehouse stock is
            // refreshed through RefreshSheetStock before any quantities are split.
            if (m_helper.m_dtTable.Columns.Contains("jqty") == false) return;

            // 창고 체크시 창고 재고 갱신
            this.RefreshSheetStock(_code);


            #region // 재고0제외

            // The zero-stock setting is read from the parent's config when there is one, with this
            // window's saved value as its default. Otherwise it comes from this window's config,
            // defaulting to "False". bool.Parse throws on any stored text other than True or
            // False.
            bool __bViewZero = false;

            if (m_cfgForm_Parent != null)
            {
                __bViewZero = bool.Parse(m_cfgForm_Parent.GetValue("재고0제외", m_cfgForm.GetValue("재고0제외", false.ToString())));
            }
            else
            {
                __bViewZero = bool.Parse(m_cfgForm.GetValue("재고0제외", false.ToString()));
            }

            if (__bViewZero == true)
            {
                DataRow[] delrows = m_helper.m_dtTable.Select("jqty = 0");

                // m_bBtnSelectYn is raised while the jqty = 0 rows are removed and cleared right
                // after the loop.
                m_bBtnSelectYn = true;

                foreach (DataRow delr in delrows)
                {
                    m_helper.m_dtTable.Rows.Remove(delr);
                }

                m_bBtnSelectYn = false;
            }

            #endregion

            // 변수 정의
            int i = 0;
            // With an empty _code every row is recomputed. Otherwise only the first row whose code
            // matches is updated.
            double dJqty = 0, dBoxQty = 0, dBowlQty = 0, dPieceQty = 0;
            int iBowlPackQty = 0, iPackQty = 0;

            // 재고 체크를 함
            if (_code == "")
            {
                for (i = 0; i < m_helper.m_dtTable.Rows.Count; i++)
                {
                    dJqty = dBoxQty = dBowlQty = dPieceQty = 0;
                    iBowlPackQty = iPackQty = 0;

                    DataRow row = m_helper.m_dtTable.Rows[i];

                    // Each row's jqty is split using its packqty and bowlpackqty into box_jqty and
                    // piece_jqty. bowl_jqty is written only when GVar.IsBowlUse is set.
                    dJqty = double.Parse(row["jqty"].ToString());
                    iBowlPackQty = GMod.ConvertToInt(row["bowlpackqty"].ToString());
                    iPackQty = GMod.ConvertToInt(row["packqty"].ToString());

                    // 운영설정에 따라 그릇을 보여줌. 없으면 박스와 낱개만
                    if (GVar.IsBowlUse == true)
                    {
                        GMod.CalculateQtyToBox(dJqty, iPackQty, iBowlPackQty, out dBoxQty, out dBowlQty, out dPieceQty);

                        row["bowl_jqty"] = dBowlQty;
                        row["box_jqty"] = dBoxQty;
                        row["piece_jqty"] = dPieceQty;
                    }
                    else
                    {
                        GMod.CalculateQtyToBox(dJqty, iPackQty, out dBoxQty, out dPieceQty);

                        row["box_jqty"] = dBoxQty;
                        row["piece_jqty"] = dPieceQty;
                    }

                    // AcceptChanges stops these derived counts from appearing as row edits.
                    row.AcceptChanges();
                }

                return;
            }

            // _code is placed unquoted into the filter expression, so it must be numeric text.
            // When no row matches, nothing is changed.
            DataRow[] rows = m_helper.m_dtTable.Select("code = " + _code);

            if (rows.Length == 0) return;

            dJqty = double.Parse(rows[0]["jqty"].ToString());

            iBowlPackQty = GMod.ConvertToInt(rows[0]["bowlpackqty"].ToString());
            iPackQty = GMod.ConvertToInt(rows[0]["packqty"].ToString());

            // 운영설정에 따라 그릇을 보여줌. 없으면 박스와 낱개만
            if (GVar.IsBowlUse == true)
            {
                GMod.CalculateQtyToBox(dJqty, iPackQty, iBowlPackQty, out dBoxQty, out dBowlQty, out dPieceQty);

                rows[0]["bowl_jqty"] = dBowlQty;
                rows[0]["box_jqty"] = dBoxQty;
                rows[0]["piece_jqty"] = dPieceQty;
            }
            else
            {
                GMod.CalculateQtyToBox(dJqty, iPackQty, out dBoxQty, out dPieceQty);

                rows[0]["box_jqty"] = dBoxQty;
                rows[0]["piece_jqty"] = dPieceQty;
            }

            rows[0].AcceptChanges();
        }

        /// <summary> 블록지정기능 버튼 </summary>
        private void btnShowRectangleHelp_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("--블록지정기능--\n\n1. 좌측 순번이 나오는 필드에 마우스 드래그를\n   하면 상품을 다중선택 할 수 있습니다.\n\n2. Ctrl버튼 누른 채로는 마우스 드래그가 지원하지 않습니다. \n   Ctrl버튼 + 선택은 기존선택값을 유지하고\n   추가로 선택을 할수 있는 기능입니다.\n\n3. Shift버튼 누른 채로는 마우스 드래그가 지원하지 않습니다. \n   Shift버튼 + 선택시 범위선택이 가능합니다. ", "블록지정안내");
        }

        /// <summary> 메이커별로 조회하기 </summary>
        private void cmbMaker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // m_SearchMakerYn is cleared while btnMaker_S_Click refills the combo, so programmatic
            // changes do not start a query. A change with no removed item is also ignored.
            if (m_SearchMakerYn == false) return;

            if (e.RemovedItems.Count == 0 || cmbMaker.Items.Count == 0)
            {
                return;
            }

            // With the AddonAskjay option on, changes made while the quick-find text is being
            // edited are ignored.
            if (GVar.ConfigDB.AddonAskjay)
            {
                if (m_bIsTxtFindChanging)
                {
                    // 빠른찾기 텍스트 변경중엔 이벤트 발생하지 않도록 처리
                    return;
                }
            }

            // A null selection rewrites the stored value, or "-1" when none is stored. The query
            // is then run by raising the query button's click event.
            if (cmbMaker.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbMaker", cmbMaker.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbMaker", m_cfgForm.GetValue("cmbMaker", "-1"));
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary> 오프라인 모드 시 버튼 및 기타의 조건 </summary>
        private void visibleSetOfOfflineMode()
        {
            // In offline mode the add, copy, edit and maker-management buttons are hidden.
            btnAdd.Visibility = System.Windows.Visibility.Collapsed;
            btnCopy.Visibility = System.Windows.Visibility.Collapsed;
            btnEdit.Visibility = System.Windows.Visibility.Collapsed;
            btnMaker_S.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void btnMaker_S_Click(object sender, RoutedEventArgs e)
        {
            // On OK the maker list is reloaded and the new maker selected, with m_SearchMakerYn
            // off. This way the grid is refreshed once by RefreshSheet(false) rather than again
            // through the combo's SelectionChanged handler.
            ProductMakerManageWindow lpw = new ProductMakerManageWindow(ProductMakerOrUnit.MAKER_MANGE, true);
            lpw.Owner = this.Owner;
            bool? bQuery = null;
            bQuery = lpw.ShowDialog();

            if (bQuery == true)
            {
                m_SearchMakerYn = false;
                FillComboBoxUtil.Fill(cmbMaker, ProductMakerTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, cmbMaker.SelectedValue);
                cmbMaker.SelectedValue = lpw.Code_Result;
                m_cfgForm.SetValue("cmbMaker", lpw.Code_Result.ToString());

                RefreshSheet(false);
                m_SearchMakerYn = true;
            }

        }

        private void Window_StateChanged(object sender, EventArgs e)
        {
            // Applies the MaxHeight kept in m_dMaxHeight when the window is maximized.
            if (this.WindowState == System.Windows.WindowState.Maximized)
            {
                this.MaxHeight = m_dMaxHeight;
            }
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            // Adds up screen widths in the order `screens` lists them and picks the first screen
            // where the running total reaches the window's horizontal centre. For example, with
            // two 1920-wide screens, Left 2500 and Width 800, the centre is 2900; 1920 falls short
            // and 3840 reaches it, so the second screen's working height is used. If the total
            // never reaches the centre, MaxHeight is left unchanged.
            int iTemp = 0;
            foreach (System.Windows.Forms.Screen s in screens)
            {
                iTemp += s.WorkingArea.Width;
                if (iTemp >= this.Left + (this.Width / 2))
                {
                    this.MaxHeight = (double)s.WorkingArea.Height;
                    return;
                }
            }
        }

        #region 운영 버전의 전진기지를 사용할 때 창고에 대한 컬럼 설정--
        #region 창고 리스트 불러오기 : InitStoreHouses
        /// <summary>
        /// Loads the storehouses linked to office m_iOcode, ordered by code, into m_dtStoreHouses.
        /// Callers invoke this only while that cache is null.
        /// </summary>
        private void InitStoreHouses()
        {
            string strSql = string.Empty;

            strSql = "";
            strSql = "SELECT b.code, b.name";
            strSql = strSql + " FROM office_x_storehouse AS a";
            strSql = strSql + " INNER JOIN storehouses AS b ON a.scode = b.code";
            strSql = strSql + " WHERE";
            strSql = strSql + " a.ocode = " + m_iOcode.ToString();
            strSql = strSql + " ORDER BY b.code";

            m_dtStoreHouses = GVar.Db.GetDataTable(strSql);
        }
        #endregion


        #endregion

        #region 창고에 대한 컬럼 설정 관련 --

        #region RefreshStoreHouses() : 창고 컬럼 새로고침
        /// <summary>
        /// 창고 컬럼 새로고침
        /// </summary>
        private void RefreshStoreHouses()
        {
            // The starting VisibleIndex is taken from the column count before the old storehouse
            // columns are deleted.
            int i = dataGrid1.Columns.Count - 1;
            int iCount = dataGrid1.Columns.Count;
            int j = 0;

            // Old "addstore_" columns are removed first, so that repeated refreshes do not add
            // duplicate columns.
            this.DeleteStoreHouses();

            if (m_dtStoreHouses == null)
            {
                InitStoreHouses();

                if (m_dtStoreHouses == null) return;
            }

            for (int iStore = 1; iStore <= m_dtStoreHouses.Rows.Count; iStore++)
            {
                DataRow dr = m_dtStoreHouses.Rows[j];

                GridColumn column = new GridColumn();
                column.Header = dr["name"].ToString() + " 재고";
                column.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                // Name and FieldName both use the "addstore_<code>" pattern that
                // RefreshStoreHouses_DtTable gives the table columns, which lets the grid column
                // bind to the stock values.
                column.FieldName = ("addstore_" + dr["code"].ToString());
                column.Name = ("addstore_" + dr["code"].ToString());
                column.VisibleIndex = i++;
                column.Visible = true;

                dataGrid1.Columns.Add(column);

                // The column shows numbers with the configured quantity decimal places,
                // GVar.ConfigDB.OptQtyDecNum.
                dataGrid1.SetColumnTypeNumber(column.Name, GVar.ConfigDB.OptQtyDecNum, true, false, true, false);

                j++;
            }
        }
        #endregion

        #region DeleteStoreHouses() : 창고 컬럼 삭제 보조 함수 (창고 컬럼 새로고침에서 콜한다)
        /// <summary>
        /// 창고 컬럼 삭제 보조 함수
        /// </summary>
        private void DeleteStoreHouses()
        {
            // Matching field names are collected first and removed in a second pass, so removals
            // do not shift the indexes of the scan. The length check keeps Substring(0, 9) within
            // range.
            string[] strArray = new string[dataGrid1.Columns.Count];

            for (int i = 0; i <= dataGrid1.Columns.Count - 1; i++)
            {
                strArray[i] = string.Empty;

                if (dataGrid1.Columns[i].FieldName.ToString().Length > 9)
                {
                    if (dataGrid1.Columns[i].FieldName.ToString().Substring(0, 9) == "addstore_")
                    {
                        strArray[i] = dataGrid1.Columns[i].FieldName.ToString();
                    }
                }
            }

            for (int i = 0; i < strArray.Length; i++)
            {
                if (strArray[i] != string.Empty)
                {
                    dataGrid1.Columns.Remove(dataGrid1.Columns.GetColumnByFieldName(strArray[i]));  
                }
            }
        }
        #endregion

        #region InDataStore() : 창고별 재고 체크 보조 함수
        /// <summary>
        /// 창고별 재고 체크 보조 함수
        /// </summary>
        private void InDataStore()
        {
            // Without stock sharing, only this office's stock_current rows are loaded. With
            // sharing, quantities are summed over all offices per product and storehouse. An empty
            // result leaves every storehouse column untouched.
            string strSql = string.Empty;
            string strWhere = string.Empty;
            DataTable dtRef = null;

            if (GVar.ConfigDB.OptUseStockShare == false)
            {
                strSql = "SELECT a.pcode, a.ocode, a.scode, a.qty FROM stock_current AS a";
                strSql = strSql + " WHERE a.ocode = " + m_iOcode.ToString();
            }
            else
            {
                strSql = "SELECT a.pcode, a.scode, SUM(a.qty) AS qty FROM stock_current AS a";
                strSql = strSql + " GROUP BY a.pcode, a.scode";
            }

            dtRef = GVar.Db.GetDataTable(strSql);

            if (dtRef == null || dtRef.Rows.Count == 0) return;

            for (int j = 0; j < m_helper.m_dtTable.Rows.Count; j++)
            {
                DataRow dr = m_helper.m_dtTable.Rows[j];

                // Only rows with stock_mng_yn set get storehouse quantities. The cast requires
                // that column to hold a non-null bool.
                if ((bool)dr["stock_mng_yn"] == true)
                {
                    for (int i = 0; i < m_dtStoreHouses.Rows.Count; i++)
                    {
                        strWhere = string.Empty;

                        if (GVar.ConfigDB.OptUseStockShare == false)
                        {
                            strWhere = strWhere + " ocode = " + m_iOcode.ToString();
                        }
                        else
                        {
                            // "1=1" keeps the filter valid, since every later clause begins with
                            // AND.
                            strWhere = strWhere + " 1=1 ";
                        }

                        strWhere = strWhere + " AND scode = " + m_dtStoreHouses.Rows[i]["code"].ToString();
                        strWhere = strWhere + " AND pcode = " + dr["pcode"].ToString();

                        // For example, with office 7, storehouse 3 and pcode 1203 the filter is
                        // "ocode = 7 AND scode = 3 AND pcode = 1203". If exactly one row with qty
                        // 12 matches, addstore_3 becomes 12. Zero or several matches leave the
                        // cell as it was.
                        DataRow[] drChk = dtRef.Select(strWhere);

                        if (drChk.Length == 1)
                        {
                            dr["addstore_" + m_dtStoreHouses.Rows[i]["code"].ToString()] = double.Parse(drChk[0]["qty"].ToString());
                        }
                    }
                }
            }
        }
        #endregion

        #region RefreshStoreHouses_DtTable() : 데이터테이블(m_helper의 멤버변수)에 창고 컬럼 추가
        /// <summary>
        /// 데이터테이블(m_helper의 멤버변수)에 창고 컬럼 추가
        /// </summary>
        private void RefreshStoreHouses_DtTable()
        {
            // Adds one double column per storehouse, defaulting to 0, named to match the grid
            // columns. DataColumnCollection.Add throws on a name that already exists, so this must
            // run on a table without these columns.
            if (m_dtStoreHouses == null)
            {
                InitStoreHouses();

                if (m_dtStoreHouses == null) return;
            }

            int j = 0;

            for (int i = 1; i <= m_dtStoreHouses.Rows.Count; i++)
            {
                DataRow dr = m_dtStoreHouses.Rows[j];

                if (m_helper.m_dtTable != null)
                {
                    DataColumn dc = new DataColumn("addstore_" + dr["code"].ToString(), typeof(double));
                    dc.DefaultValue = 0;
                    m_helper.m_dtTable.Columns.Add(dc);
                }

                j++;
            }
        }
        #endregion

        #endregion

        private void chkViewZero_Click(object sender, RoutedEventArgs e)
        {
            // Saves the zero-stock choice to the same config that CalculateStockQtyToBox reads,
            // the parent's when present, then re-runs the query.
            if (m_cfgForm_Parent != null)
            {
                m_cfgForm_Parent.SetValue("재고0제외", chkViewZero.IsChecked.ToString());
            }
            else
            {
                m_cfgForm.SetValue("재고0제외", chkViewZero.IsChecked.ToString());
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// 그리드 레이아웃 변경
        /// </summary>
        private void ChangeLayoutGrid()
        {
            // Counts this user's saved grid configs for the form's ID and applies m_cfgGrid only
            // when at least one exists. Backslashes and quotes in the ID are escaped for the SQL
            // string literal. An empty scalar skips the layout change.
            string strSql = string.Empty;
            string strTemp = string.Empty;
            string strValue = string.Empty;

            strTemp = m_cfgForm.GetID().ToString();

            strSql = "";
            strSql = "SELECT COUNT(*) as cnt FROM user_grid_config AS a";
            strSql = strSql + " WHERE";
            strSql = strSql + " a.menu_name = '" + strTemp.Replace("\\", "\\\\").Replace("'", "''") + "'";
            strSql = strSql + " AND a.user_code = " + GVar.LoginUser.UserCode.ToString();

            strValue = GVar.Db.ExecuteScalar(strSql);

            if (strValue != "" && double.Parse(strValue) > 0)
            {
                this.dataGrid1.ChangeLayout(m_cfgGrid);
            }
        }
	    
	    /// <summary>
	    /// Loads this office's multi-price slots into m_dtMutilPrice, ordered by seq and limited to
	    /// slots whose viewyn is 1. BizMode.BOTH is queried as biztype 1. A blank price name is
	    /// shown as '다중단가' plus the seq, so seq 3 becomes "다중단가3".
	    /// </summary>
	    private void InitMutilPrice()
        {
            string strSql = string.Empty;

            strSql = "";
            strSql = strSql + "SELECT a.seq,";
            strSql = strSql + " CASE a.pricename WHEN '' THEN CONCAT('다중단가', CAST(a.seq AS CHAR)) ELSE a.pricename END AS pricename, a.hidden";
            strSql = strSql + " FROM";
            strSql = strSql + " (SELECT a.ocode, a.biztype, IFNULL(b.pricename, '') AS pricename, a.seq, IFNULL(b.viewyn, 0) AS viewyn, b.hidden";
            strSql = strSql + " FROM multi_price AS a";
            strSql = strSql + " LEFT JOIN multi_price_name AS b ON a.biztype = b.biztype AND a.seq = b.seq";
            strSql = strSql + " AND b.hidden = 0";
            strSql = strSql + " WHERE";
            strSql = strSql + " a.ocode = " + m_iOcode.ToString();

            if(m_parms.BizMode == BizMode.BOTH)
            {
                strSql = strSql + " AND a.biztype = 1";
            }
            else
            {
                strSql = strSql + " AND a.biztype = " + ((int)m_parms.BizMode).ToString();
            }

            strSql = strSql + " GROUP BY a.ocode, a.biztype, IFNULL(b.pricename, ''), a.seq, IFNULL(b.viewyn, 1), b.hidden) AS a";
            strSql = strSql + " WHERE";
            strSql = strSql + " a.viewyn = 1";
            strSql = strSql + " ORDER BY a.seq ASC";

            m_dtMutilPrice = GVar.Db.GetDataTable(strSql);
        }
    }
}
