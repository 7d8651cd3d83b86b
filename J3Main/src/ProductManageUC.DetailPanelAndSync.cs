/*
 * Handles part of the product management screen: grid column upkeep, saved filter options, the
 * lower detail panel, bulk creation of management codes (code2) and barcodes, the insurance-code
 * price refresh, and product sync with the shop database GVar.Db_Brinelix. Each option handler
 * writes its choice to m_cfgForm before calling RefreshSheet, so the reload sees the new value.
 * The detail panel shares rowDef1, m_oldGridLen and m_detailPanelTabIndex: ShowDetailPanel hides
 * it by saving and zeroing the grid row height, shows it by restoring that height, builds its two
 * child controls on first use, and then RefreshDetailPanel loads the focused row into whichever
 * child is active. Row values placed into SQL text or DataTable.Select filters go through
 * EscapeSqlValue or EscapeFilterValue, and CreateAutoCode2 and ReFreshBrinelixProdSyncRow finish
 * with AcceptChanges so their edits are not left pending on the row.
 */
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using MjLib.DB;
using MjWpfForms;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace J3Main
{
    /// <summary>
    /// ProductManage.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductManageUC : MdiChildCommon, System.Windows.Markup.IComponentConnector
    {
        #region Methods
        /// <summary>
        /// Removes the dynamic multi-price columns from dataGrid1, using the highest seq in
        /// multi_price as the number of column sets to look for; columns that are already missing
        /// are skipped.
        /// </summary>
        private void DeleteMutilPrice()
        {
            string sQry = string.Empty;
            int nTotal = 0;

            // IFNULL turns an empty multi_price table into 0, so the loop below runs zero times
            // instead of parsing a null.
            sQry = @"SELECT IFNULL(MAX(a.seq),0) AS seq";
            sQry += " FROM multi_price AS a";

            // The same scalar query runs twice, once for the empty check and once for the value to
            // parse.
            if (string.IsNullOrEmpty(GVar.Db.ExecuteScalar(sQry, false)) == false)
            {
                nTotal = int.Parse(GVar.Db.ExecuteScalar(sQry, false));

                // Field names are 1-based; with a maximum seq of 3 this tries Multi_Price1..3,
                // percent1..3 and seq1..3, nine columns in all.
                for (int i = 0; i < nTotal; i++)
                {
                    if (this.dataGrid1.Columns.GetColumnByFieldName("Multi_Price" + (i + 1).ToString()) != null)
                    {
                        this.dataGrid1.Columns.Remove(this.dataGrid1.Columns.GetColumnByFieldName("Multi_Price" + (i + 1).ToString()));
                    }

                    if (this.dataGrid1.Columns.GetColumnByFieldName("percent" + (i + 1).ToString()) != null)
                    {
                        this.dataGrid1.Columns.Remove(this.dataGrid1.Columns.GetColumnByFieldName("percent" + (i + 1).ToString()));
                    }

                    if (this.dataGrid1.Columns.GetColumnByFieldName("seq" + (i + 1).ToString()) != null)
                    {
                        this.dataGrid1.Columns.Remove(this.dataGrid1.Columns.GetColumnByFieldName("seq" + (i + 1).ToString()));
                    }
                }
            }
        }

        /// <summary>
        /// Prepares a value for a single-quoted MySQL literal by doubling backslashes first and
        /// then single quotes, so a\b'c becomes a\\b''c; null gives an empty string.
        /// </summary>
        private static string EscapeSqlValue(object value)
        {
            return value == null ? string.Empty : value.ToString().Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Prepares a value for a DataTable.Select filter literal, where only the single quote
        /// needs doubling (a'b becomes a''b); backslashes are left alone because the filter syntax
        /// does not treat them as escapes.
        /// </summary>
        private static string EscapeFilterValue(object value)
        {
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }
        #endregion //Methods

        #region Events
        // 매입단가 미표시
        private void chkBuypriceHide_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so the stored text is "True", "False" or empty when
            // the box is indeterminate.
            m_cfgForm.SetValue("chkBuypriceHide", chkBuypriceHide.IsChecked.ToString());

            // Purchase price and its rate are shown or hidden together, and any state other than
            // checked shows them.
            if (chkBuypriceHide.IsChecked == true)
            {
                this.dataGrid1.Columns["buyprice"].Visible = false;
                this.dataGrid1.Columns["buyrate"].Visible = false;
            }
            else
            {
                this.dataGrid1.Columns["buyprice"].Visible = true;
                this.dataGrid1.Columns["buyrate"].Visible = true;
            }

            RefreshSheet();
        }

        // 쇼핑몰 오픈 제품만 표시
        private void chkShoppingOpen_Click(object sender, RoutedEventArgs e)
        {
            // The setting is saved before RefreshSheet so the reload filters by the new choice.
            m_cfgForm.SetValue("chkShoppingOpen", chkShoppingOpen.IsChecked.ToString());

            RefreshSheet();
        }

        // 세트조합 표시상태
        private void cmbSetHide_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // A change with no removed item is the first selection made while the combo is filled,
            // so it is ignored and neither the stored setting nor the sheet is touched.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // The index, not the text, is stored, so the saved value depends on the order of the
            // combo items.
            m_cfgForm.SetValue(this.cmbSetHide.Name, this.cmbSetHide.SelectedIndex.ToString());

            RefreshSheet();
        }

        // 창고명 표시상태
        private void cmbBoxHide_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Same guard as cmbSetHide: only a real change of selection is saved and triggers a
            // refresh.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            m_cfgForm.SetValue(this.cmbBoxHide.Name, this.cmbBoxHide.SelectedIndex.ToString());

            RefreshSheet();
        }
        private void cmbProdType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Also skips changes fired while the item list is still empty.
            if (e.RemovedItems.Count == 0 || cmbProdType.Items.Count == 0)
            {
                return;
            }

            if (cmbProdType.SelectedValue != null)
            {
                m_cfgForm.SetValue(cmbProdType.Name, cmbProdType.SelectedValue.ToString());
            }
            else
            {
                // With no selected value the previously stored value is written back (default
                // "-1"), so the setting is kept as it was.
                m_cfgForm.SetValue(cmbProdType.Name, m_cfgForm.GetValue(cmbProdType.Name, "-1"));
            }

            RefreshSheet();
        }
        /// <summary>
        /// Asks for a value in the multi-price popup and writes it into _sColName of the given row,
        /// then saves the row through ProductTable.UpdateRow_MutiPrice; it does nothing unless the
        /// AddonMarsaYn option is on.
        /// </summary>
        private void UpdatePrice(DataRow _nRow, string _sColName)
        {
            if (GVar.ConfigDB.AddonMarsaYn == false)
            {
                return;
            }

            #region Main
            double fSaveDate = 0;
            MultiPricePopUpWindow taskDialog = new MultiPricePopUpWindow(MultiPricePopUpWindow.MultPriceType.MARSA, true);

            // A cancelled dialog leaves both the row and the database unchanged.
            if (taskDialog.ShowDialog() == true)
            {
                fSaveDate = taskDialog.ResultBox_SaveDate;
                ProductTable dbObject = new ProductTable(GVar.Db);
                _nRow[_sColName] = fSaveDate;

                //DB Update
                if (dbObject.UpdateRow_MutiPrice(_nRow, false) == true)
                {
                    MjLib.MsgBox.ShowInformation("수정되었습니다.", GMod.GetApplicationProductName());
                }
            }
            #endregion //Main
        }
        /// <summary>
        /// Copies the hidden flag of every hidden set product that contains product _code as a
        /// child onto the matching parent rows already loaded in m_dtTable.
        /// </summary>
        private void UpdateSetRow(string _code)
        {
            #region Main
            string sQry = string.Empty;

            // product_set links children to parents; m is the child, m2 is the parent, and only
            // parents with hidden = 1 are returned.
            sQry = @"SELECT s.parent_pcode, m2.hidden ";
            sQry += @"FROM ((product_set as s  ";
            sQry += @" INNER JOIN product_m as m on s.child_pcode = m.code ) ";
            sQry += @" INNER JOIN product_m AS m2 ON s.parent_pcode = m2.code)";
            sQry += @"WHERE m.code = '" + EscapeSqlValue(_code) + "'";
            sQry += @" AND m2.hidden = 1";

            DataTable dtSet = GVar.Db.GetDataTable(sQry, true, false);

            if (dtSet != null && dtSet.Rows.Count > 0)
            {
                foreach (DataRow nRow in dtSet.Rows)
                {
                    string sSelectText = string.Empty;

                    sSelectText = @"code = '" + EscapeFilterValue(nRow["parent_pcode"]) + "'";

                    // A parent that is not in the loaded table matches no rows and is skipped.
                    DataRow[] drRows = m_dtTable.Select(sSelectText);

                    if (drRows != null && drRows.Length > 0)
                    {
                        for (int i = 0; i < drRows.Length; i++)
                        {
                            if (nRow["hidden"] != drRows[i]["hidden"])
                            {
                                // Only in-memory rows are changed here; nothing is written back to
                                // the database.
                                drRows[i]["hidden"] = nRow["hidden"];
                            }
                        }
                    }
                }
            }
            #endregion //Main
        }
        #endregion //Events

        /// <summary>
        /// 제품 상세정보 타입 토글버튼 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDetInfo_Click(object sender, RoutedEventArgs e)
        {
            #region Main
            // The sender must be a ToggleButton whose Tag holds the detail tab index as an
            // integer; int.Parse throws if the Tag is missing or not numeric.
            System.Windows.Controls.Primitives.ToggleButton btn = (System.Windows.Controls.Primitives.ToggleButton)sender;

            ClearCheckOtherButtons(btn);

            int nTabIx = int.Parse(btn.Tag.ToString());

            // Checking the button shows the panel on that tab and unchecking it hides the panel.
            this.ShowDetailPanel(nTabIx, (btn.IsChecked == true));
            #endregion //Main
        }

        /// <summary>
        /// 선택된 버튼이외의 버튼들 IsChecked = false
        /// </summary>
        /// <param name="btn"></param>
        private void ClearCheckOtherButtons(System.Windows.Controls.Primitives.ToggleButton btn)
        {
            // btnPriceInfo is the only other toggle handled here; it is unchecked unless it is
            // itself the sender.
            if (btn != btnPriceInfo)
            {
                btnPriceInfo.IsChecked = false;
            }
        }

        /// <summary>
        /// 디테일 패널 생성
        /// </summary>
        private void CreateDetailPanelChildren()
        {
            #region Main
            // 가격변동 NG변수 Visiblity = Collapsed고정, Refresh()시 내부에서 결정됨
            ucPriceFluctuation = new PriceFluctuation(BizMode.SALE, this.GetType().Name);
            // Both children start collapsed; ShowDetailPanel makes only the one for the current
            // tab visible.
            ucPriceFluctuation.Visibility = Visibility.Collapsed;
            pnlProdDetail.Children.Add(ucPriceFluctuation);

            // 전표내역
            ucReturnSlip = new ReturnSlip();
            // Child index 1 of the panel; tab 1 in ShowDetailPanel and RefreshDetailPanel refers
            // to this control.
            ucReturnSlip.Visibility = Visibility.Collapsed;
            pnlProdDetail.Children.Add(ucReturnSlip);
            #endregion //Main
        }

        /// <summary>
        /// 하단 상세보기 패널 보이기/감추기
        /// </summary>
        /// <param name="_isShow">보이면True, 감추면False</param>
        private void ShowDetailPanel(int tabIndex, bool _isShow)
        {
            #region Main
            // Hiding stores the current grid row height in m_oldGridLen before setting it to 0, so
            // the next show can restore the size the user had.
            if (_isShow == false)
            {
                // 그리드가 사라지기 전 원래 길이를 보존하고, 0으로 만드는 역할로 사라지도록 처리
                m_oldGridLen = rowDef1.Height;
                rowDef1.Height = new GridLength(0);

                gdSplit1.Visibility = Visibility.Collapsed;
                pnlProdDetail.Visibility = Visibility.Collapsed;

                return;
            }

            // The children are created on the first show, so the switches below can use them.
            if (ucPriceFluctuation == null)
            {
                CreateDetailPanelChildren();
            }

            // When the tab is unchanged its child is already visible and only the panel itself
            // needs showing.
            if (m_detailPanelTabIndex != tabIndex)
            {
                // Collapses the previous tab's child; a previous index of -1 matches no case, so
                // nothing is collapsed on the first show.
                switch (m_detailPanelTabIndex)
                {
                    case 0: ucPriceFluctuation.Visibility = Visibility.Collapsed; break;
                    case 1: ucReturnSlip.Visibility = Visibility.Collapsed; break;
                }

                switch (tabIndex)
                {
                    case 0: ucPriceFluctuation.Visibility = Visibility.Visible; break;
                    case 1: ucReturnSlip.Visibility = Visibility.Visible; break;
                }

                m_detailPanelTabIndex = tabIndex;
            }

            // Restores the height saved by the last hide, then loads the focused row into the
            // active child.
            rowDef1.Height = m_oldGridLen;
            gdSplit1.Visibility = Visibility.Visible;
            pnlProdDetail.Visibility = Visibility.Visible;

            RefreshDetailPanel(dataview.FocusedRowHandle);
            #endregion //Main
        }

        /// <summary>
        /// 상세보기 표시중일때 상품이 리플레시 되었다면 상세정보도 리플레시 처리하도록
        /// </summary>
        private void RefreshDetailPanel(int _rowHandle)
        {
            #region Main
            int nProdCode = 0;

            // Negative handles are rows the grid shows that are not data rows, such as group or
            // new-item rows, so there is nothing to load.
            if (_rowHandle < 0 || nProdCode == -1)      // 상품코드가 -1이라면 구버전 상품자료임
            {
                return;
            }

            BizMode eCurBiz = BizMode.SALE;

            // Loading is skipped while the panel is hidden; ShowDetailPanel calls this again when
            // it becomes visible.
            if (this.pnlProdDetail.Visibility != Visibility.Visible)    // 활성화 상태가 아니면 리턴
            {
                return;
            }

            if (m_detailPanelTabIndex == -1)
            {
                return;
            }

            DataRowView rvModify = dataGrid1.GetRow(_rowHandle) as DataRowView;

            // The cast unboxes directly, so the pcode column must hold an int; another numeric
            // type throws InvalidCastException.
            nProdCode = (int)rvModify["pcode"];

            // Product codes 0 and 1 load nothing into the panel.
            if (nProdCode == 0)
            {
                return;
            }

            if (nProdCode == 1)
            {
                return;
            }

            // Covers a call that arrives before ShowDetailPanel has created the children.
            if (ucPriceFluctuation == null)
            {
                CreateDetailPanelChildren();
            }

            switch (m_detailPanelTabIndex)
            {
                case 0:
                    // Tab 0 shows price changes for the product in sale mode, with -1 passed as
                    // the third argument.
                    ucPriceFluctuation.Refresh(eCurBiz, nProdCode, -1);
                    break;
                case 1:
                    // slip_type is read through a signed byte before being cast to SaleType, so
                    // values outside -128..127 throw OverflowException.
                    SaleType eSaleType = (SaleType)Convert.ToSByte(rvModify["slip_type"]);
                    SaleTypesCategory eSaleCate = GMod.GetSaleTypesCategory(eSaleType);

                    int nDetailMidx = 0, nDetailSeq = 0;
                    int nmidx = 0, nseq = 0;

                    // For a return slip the detail keys are the original slip's origin_midx and
                    // origin_seq, and the return's own midx and seq go in the last two arguments;
                    // for other slips the row's midx and seq are the detail keys and the last two
                    // arguments stay 0.
                    if (eSaleCate == SaleTypesCategory.ReturnCategory)
                    {
                        nDetailMidx = (int)rvModify["origin_midx"];
                        nDetailSeq = (int)rvModify["origin_seq"];
                        nmidx = (int)rvModify["midx"];
                        nseq = (int)rvModify["seq"];
                    }
                    else
                    {
                        nDetailMidx = (int)rvModify["midx"];
                        nDetailSeq = (int)rvModify["seq"];
                    }

                    ucReturnSlip.Refresh(eCurBiz, eSaleType, nDetailMidx, nDetailSeq, nmidx, nseq);

                    break;
            }
            #endregion //Main
        }

        /// <summary>
        /// 출력 해당 정보 초기화
        /// </summary>
        private void ClearDetailPanel()
        {
            #region Main
            // Uses the same guards as RefreshDetailPanel and empties the active child instead of
            // loading a row.
            if (this.pnlProdDetail.Visibility != Visibility.Visible)    // 활성화 상태가 아니면 리턴
            {
                return;
            }

            if (m_detailPanelTabIndex == -1)
            {
                return;
            }

            if (ucPriceFluctuation == null)
            {
                CreateDetailPanelChildren();
            }

            switch (m_detailPanelTabIndex)
            {
                case 0:
                    ucPriceFluctuation.Refresh_Clear();
                    break;
                case 1:
                    ucReturnSlip.Refresh_Clear();
                    break;
            }
            #endregion //Main
        }

        // 체크된 상품에 대한 관리코드 등록
        private void btnSaveAutoCode2_Click(object sender, RoutedEventArgs e)
        {
            #region Main
            // The first pass only checks that at least one selected row still has an empty code2,
            // so the confirmation is skipped when nothing would change.
            bool bValid = false;

            foreach (var item in dataGrid1.SelectedItems)
            {
                DataRow nRow = ((DataRowView)item).Row;

                if (nRow["code2"].ToString() == "")
                {
                    bValid = true;
                    break;
                }
            }

            if (bValid == false)
            {
                System.Windows.MessageBox.Show("상품을 선택하지 않았거나 이미 [관리코드]가 등록되어 있습니다!", J3Main.Properties.Resources.Str01055);
                return;
            }

            // The dialog's default answer is No, so pressing Enter cancels.
            if (System.Windows.MessageBox.Show("정말 [관리코드]를 일괄생성 하시겠습니까.?\n\n" +
                                              "선택한 상품 중 [관리코드]가 없는 상품에 한해서 자동생성 됩니다.\n\n" +
                                              "※ 생선된 [관리코드]로 낱개, 박스 바코드가 생성됩니다.\n\n", "관리코드 일괄생성", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.No)
            {
                return;
            }

            this.Cursor = System.Windows.Input.Cursors.Wait;

            // The progress total counts every selected row, including those that already have a
            // code and are skipped.
            double fTotCnt = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            var dlg = new ProgressDialog();

            dlg.Show(Owner, "관리코드 자동생성중...", fTotCnt);

            foreach (var item in dataGrid1.SelectedItems)
            {
                DataRow nRow = ((DataRowView)item).Row;

                // Because of the short circuit CreateAutoCode2 runs only for rows without code2;
                // the first failure stops the loop, and rows already done keep their new codes.
                if (nRow["code2"].ToString() == "" && CreateAutoCode2(nRow) == false)
                {
                    System.Windows.MessageBox.Show("관리코드 자동생성중 오류가 발생하였습니다.", "확인");

                    break;
                }

                dlg.Increase();
            }

            dlg.Close();

            this.Cursor = System.Windows.Input.Cursors.Arrow;
            #endregion //Main
        }

        // 행추가시점에 관리코드 자동생성기능
        private bool CreateAutoCode2(DataRow _nRow)
        {
            #region Main
            // Assigns the next free six-digit management code for the current year to the product
            // in _nRow, derives its piece and box barcodes, writes them to product_m and mirrors
            // them into the row.
            string sV1 = string.Empty, sBarCode1_1 = string.Empty, sBarCode2_1 = string.Empty, sBarCode3_1 = string.Empty;
            string sYear = string.Empty, sQry = string.Empty;

            // Keeps the last two digits of the current year, written YY below.
            sYear = DateTime.Now.ToString("yyyy").Substring(2, 2);

            // Finds the largest six-character code2 starting with YY and adds 1; with none the
            // fallback YY0000 gives YY0001, and an existing YY0017 gives YY0018.
            sQry = @"SELECT IFNULL(MAX(a.code2), " + sYear + @"0000) + 1 AS maxcode2";
            sQry += " FROM product_m AS a";
            sQry += " WHERE";
            sQry += (@" a.code2 LIKE '" + sYear + "%'");
            sQry += (@" AND LENGTH(a.code2) = 6");

            string sMaxCode = GVar.Db.ExecuteScalar(sQry, true);

            // An empty scalar result is treated as failure and nothing is written.
            if (sMaxCode == "")
            {
                return false;
            }

            // The barcode base is YY, then 0000, then the new code, e.g. YY0000YY0018;
            // Make_BarCodeChkDigit builds the piece barcode from it.
            sV1 = sYear + "0000" + sMaxCode;
            sBarCode1_1 = Make_BarCodeChkDigit(sV1);
            // The box barcode is built from the same base with a leading 1.
            sBarCode2_1 = "1" + sV1;
            sBarCode3_1 = Make_BarCodeChkDigit(sBarCode2_1);

            // Slots 2 and 3 of each barcode kind reuse slot 1 with the suffixes _2 and _3.
            sQry = @"UPDATE product_m AS a SET";
            sQry += (@" a.code2 = '" + sMaxCode + @"'");
            sQry += (@" , a.pce_bcode1 = '" + sBarCode1_1 + @"'");
            sQry += (@" , a.pce_bcode2 = '" + sBarCode1_1 + @"_2'");
            sQry += (@" , a.pce_bcode3 = '" + sBarCode1_1 + @"_3'");
            sQry += (@" , a.box_bcode1 = '" + sBarCode3_1 + "'");
            sQry += (@" , a.box_bcode2 = '" + sBarCode3_1 + @"_2'");
            sQry += (@" , a.box_bcode3 = '" + sBarCode3_1 + @"_3'");
            sQry += (@" , a.data_updater = " + GVar.LoginUser.UserCode.ToString());
            sQry += @" WHERE";
            sQry += (@" a.code = '" + EscapeSqlValue(_nRow["code"]) + "'");

            // A negative return from the silent execute means failure; the row is updated only
            // after the database write succeeds.
            if (GVar.Db.ExecuteNonQuerySilent(sQry) < 0)
            {
                return false;
            }

            _nRow["code2"] = sMaxCode;
            _nRow["pce_bcode1"] = sBarCode1_1;
            _nRow["pce_bcode2"] = sBarCode1_1 + "_2";
            _nRow["pce_bcode3"] = sBarCode1_1 + "_3";
            _nRow["box_bcode1"] = sBarCode3_1;
            _nRow["box_bcode2"] = sBarCode3_1 + "_2";
            _nRow["box_bcode3"] = sBarCode3_1 + "_3";
            // AcceptChanges marks the new values as already saved, so the grid row does not show
            // them as pending edits.
            _nRow.AcceptChanges();

            return true;
            #endregion //Main
        }

        // 숨김 포함 표시
        private void chkViewRenlevik_Click(object sender, RoutedEventArgs e)
        {
            #region Main
            // The setting is saved before the sheet reloads with or without hidden items.
            m_cfgForm.SetValue(chkViewRenlevik.Name, chkViewRenlevik.IsChecked.ToString());

            if (chkViewRenlevik.IsChecked != true)
            {
                // The grid layout is saved only when the box is being unchecked.
                dataGrid1.MjSaveLayout();
            }

            RefreshSheet();
            #endregion //Main
        }

        /// <summary>
        /// Returns true when a column with this field name is currently in the column chooser.
        /// </summary>
        private bool bColumnsChoose(string sColName)
        {
            if (dataview.ColumnChooserColumns.FirstOrDefault(c => c.FieldName == sColName) != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 상품변경사항 로그 조회 UC 화면 열기
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnProductEditLog_Click(object sender, RoutedEventArgs e)
        {
            ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(new ProductEditLogReportUC()); // 자식창열기
        }

        /// <summary>
        /// 그리드 컬럼 레이아웃 초기화
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnInitGrid_Click(object sender, RoutedEventArgs e)
        {
            // Only the cdf_tree column width is reset, to Auto.
            this.cdf_tree.Width = GridLength.Auto;
        }

        /// <summary>
        /// 보험코드 갱신
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRenlevikRcpersalarycodeRefresh_Click(object sender, RoutedEventArgs e)
        {
            #region Main
            // Refreshes the insurance-code price list from a remote database into the local
            // medical_device_price_list, then looks up each product with a UDI-DI and copies its
            // matching price data into product_m.
            if (MjLib.MsgBox.ShowYesNo("보험코드를 갱신하시겠습니까?", "", false) == MessageBoxResult.No)
            {
                return;
            }

            MjLib.DB.Database dbRenlevik = new DbMySQL();
            string sQry = string.Empty;

            // The local table is dropped if present and then created again, so the create block
            // below always runs.
            if (GVar.Db.IsExistTable("medical_device_price_list"))
            {
                GVar.Db.ExecuteNonQuery("DROP TABLE medical_device_price_list");
            }

            if (GVar.Db.IsExistTable("medical_device_price_list") == false)
            {
                sQry = @"CREATE TABLE `medical_device_price_list` (";
                sQry += @"`rcpersalarycode` VARCHAR(60) NOT NULL COMMENT '보험코드' COLLATE 'utf8_general_ci',";
                sQry += @"`adtstadd` VARCHAR(8) NOT NULL DEFAULT '' COMMENT '기준일자' COLLATE 'utf8_general_ci',";
                sQry += @"`mxcprc` VARCHAR(23) NOT NULL DEFAULT '' COMMENT '상한금액' COLLATE 'utf8_general_ci',";
                sQry += @"`beforeadtstadd` VARCHAR(8) NOT NULL DEFAULT '' COMMENT '이전기준일자' COLLATE 'utf8_general_ci',";
                sQry += @"`beforemxcprc` VARCHAR(23) NOT NULL DEFAULT '' COMMENT '이전상한금액' COLLATE 'utf8_general_ci',";
                sQry += @"`data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
                sQry += @"PRIMARY KEY(`rcpersalarycode`) USING BTREE";
                sQry += @")";
                sQry += "COMMENT = '의료기기 보험코드 DB\r\n'";
                sQry += @"COLLATE = 'utf8_general_ci'";
                sQry += @"ENGINE = InnoDB";
                GVar.Db.ExecuteNonQuery(sQry);
            }

            // Only adtstadd is checked; when it is missing all four price columns are added in one
            // statement.
            if (GVar.Db.IsExistColumn("product_m", "adtstadd") == false)
            {
                sQry = @"ALTER TABLE `product_m`";
                sQry += @" ADD COLUMN `adtstadd` VARCHAR(8) NOT NULL DEFAULT '' COMMENT '기준일자',";
                sQry += @" ADD COLUMN `mxcprc` VARCHAR(23) NOT NULL DEFAULT '' COMMENT '상한금액',";
                sQry += @" ADD COLUMN `beforeadtstadd` VARCHAR(8) NOT NULL DEFAULT '' COMMENT '이전기준일자',";
                sQry += @" ADD COLUMN `beforemxcprc` VARCHAR(23) NOT NULL DEFAULT '' COMMENT '이전상한금액'";
                GVar.Db.ExecuteNonQuerySilent(sQry);
            }

            sQry = @"SELECT a.rcpersalarycode, a.adtstadd, a.mxcprc, a.beforeadtstadd, a.beforemxcprc, a.data_updated FROM medical_device_price_list AS a";

            DataTable dt = null;
            // The remote database name, user and password are decrypted with GVar.CRYPT_KEY at run
            // time.
            string sDbName = MjLib.Crypto.DecryptAES128(@"243ACBD5E4299B36F094B173D6024404", GVar.CRYPT_KEY);
            string sDbUser = MjLib.Crypto.DecryptAES128(@"178BC7CCA3BF152AEEF11E06E95E7580", GVar.CRYPT_KEY);
            string sDbPass = MjLib.Crypto.DecryptAES128(@"0E288018E9251936B59067FB4F46A34B", GVar.CRYPT_KEY);
            string sDbOption = ";allow user variables=true;";
            // If the connection fails the method returns quietly, after the local table has
            // already been recreated empty.
            if (dbRenlevik.OpenDB(RENLEVIK_DB_HOST, sDbName, sDbUser, sDbPass, true, sDbOption) == false)
            {
                dbRenlevik.CloseDB(true);
                return;
            }

            dt = dbRenlevik.GetDataTable(sQry, true, false);
            dbRenlevik.CloseDB(true);

            // Empties the local list before the bulk insert.
            GVar.Db.ExecuteNonQuery("TRUNCATE medical_device_price_list");

            sQry = @"INSERT INTO medical_device_price_list (rcpersalarycode, adtstadd, mxcprc, beforeadtstadd, beforemxcprc) VALUES ";

            int nCount = 1;
            var dlg = new ProgressDialog();

            dlg.Show(Owner, "보험코드 갱신중", dt.Rows.Count);

            foreach (DataRow nRow in dt.Rows)
            {
                // Each row adds a value tuple followed by ", " to one multi-row INSERT.
                sQry += string.Format("('{0}','{1}','{2}', '{3}','{4}'), ", EscapeSqlValue(nRow["rcpersalarycode"]), EscapeSqlValue(nRow["adtstadd"]), EscapeSqlValue(nRow["mxcprc"]), EscapeSqlValue(nRow["beforeadtstadd"]), EscapeSqlValue(nRow["beforemxcprc"]));

                // nCount starts at 1 and goes back to 1 after each flush, so every batch holds
                // exactly 5000 rows; with 12000 rows the loop sends two batches and the rest is
                // sent after it.
                if (nCount == 5000)
                {
                    // Drops the trailing ", " left by the last tuple.
                    sQry = sQry.Substring(0, sQry.Length - 2);

                    if (GVar.Db.ExecuteNonQuery(sQry) <= 0)
                    {
                        System.Windows.MessageBox.Show("보험 관련 정보를 가져오는 과정에서 문제가 발생했습니다.");

                        dlg.Close();

                        return;
                    }

                    nCount = 0;

                    sQry = @"INSERT INTO medical_device_price_list (rcpersalarycode, adtstadd, mxcprc, beforeadtstadd, beforemxcprc) VALUES ";
                }

                nCount++;
                dlg.Increase();
            }

            dlg.Close();

            // Sends the remaining rows after the loop.
            sQry = sQry.Substring(0, sQry.Length - 2);

            if (GVar.Db.ExecuteNonQuery(sQry) <= 0)
            {
                System.Windows.MessageBox.Show("보험 관련 정보를 가져오는 과정에서 문제가 발생했습니다.");

                return;
            }

            System.Windows.MessageBox.Show("보험코드 갱신이 완료되었습니다.");

            // Only products with a UDI-DI are matched, joined to their product_d row for the
            // user's office.
            sQry = string.Format(@" SELECT a.*, b.* FROM product_m AS a INNER JOIN product_d AS b ON a.code = b.pcode AND b.ocode = {0} WHERE a.udi_di != ''", GVar.LoginUser.OfficeCode);

            DataTable dtRenlevik = GVar.Db.GetDataTable(sQry, true, false);

            dlg = new ProgressDialog();
            dlg.Show(Owner, "보험코드 매칭중", dtRenlevik.Rows.Count);

            foreach (DataRow nRow in dtRenlevik.Rows)
            {
                string sRcpersalarycode = string.Empty;
                // Credentials and an access token are fetched again for every product before the
                // UDI-DI lookup.
                DataRow authinfo = m_modmdeq.ObtainIdandPw();

                // Any failed step leaves sRcpersalarycode empty, and that product is skipped.
                if (authinfo != null
                    && m_modmdeq.ObtainAccessToken(authinfo[0].ToString(), authinfo[1].ToString(), false) == true
                    && m_modmdeq.ObtainProduct(nRow["udi_di"].ToString()) == true)
                {
                    if (m_modmdeq.RenlevikUDIcodeinfo.rcperSalaryCd == null)
                    {
                        sRcpersalarycode = string.Empty;
                    }
                    else
                    {
                        sRcpersalarycode = m_modmdeq.RenlevikUDIcodeinfo.rcperSalaryCd;
                    }

                }

                // A code that is not in the refreshed local list changes nothing on the product.
                if (sRcpersalarycode != string.Empty)
                {
                    sQry = @" SELECT a.* FROM medical_device_price_list AS a WHERE a.rcpersalarycode = '" + EscapeSqlValue(sRcpersalarycode) + "'";

                    DataTable dt2 = GVar.Db.GetDataTable(sQry, true, false);

                    if (dt2 != null && dt2.Rows.Count > 0)
                    {
                        nRow["rcpersalarycode"] = sRcpersalarycode;
                        nRow["adtstadd"] = dt2.Rows[0]["adtstadd"];
                        nRow["mxcprc"] = dt2.Rows[0]["mxcprc"];
                        nRow["beforeadtstadd"] = dt2.Rows[0]["beforeadtstadd"];
                        nRow["beforemxcprc"] = dt2.Rows[0]["beforemxcprc"];
                        nRow["data_updater"] = GVar.LoginUser.UserCode;

                        // Each matched product is saved with the current user as data_updater.
                        m_dbObject.UpdateRow(nRow, true);
                    }
                }

                dlg.Increase();
            }

            dlg.Close();
            #endregion //Main
        }

        /// <summary>
        /// 의료기기 보험코드 갱신 엑셀 읽어오기
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRenlevikRcpersalarycodeImport_Click(object sender, RoutedEventArgs e)
        {
            // The import screen opens only when the database user name contains this fixed text;
            // otherwise the click does nothing.
            if (GVar.Db.DbUser.Contains("norsario") == true)
            {
                ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(new MedicalDevicePriceListImportUC());
            }
        }

        /// <summary>
        /// Returns false and shows a message when the AddonRenlevik option is on but product_m
        /// lacks the adtstadd column; otherwise it returns true.
        /// </summary>
        private bool RcpersalarycodeCheck()
        {
            if (GVar.ConfigDB.AddonRenlevik == true && GVar.Db.IsExistColumn("product_m", "adtstadd") == false)
            {
                MjLib.MsgBox.ShowInformation("보험코드 관련 DB가 없습니다. 상품관리화면에서 표준 UDI-DI 정보를 갱신 바랍니다.", "");
                return false;
            }

            return true;
        }

        #region MARSA
        /// <summary>
        ///  Online 쇼핑몰 상품동기화(체크된 상품) ///
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBrinelixProdSync_Click(object sender, RoutedEventArgs e)
        {
            #region Main
            // Online 쇼핑몰 상품동기화(체크된 상품)
            BrinelixProdSyncValid();
            #endregion //Main
        }

        /// <summary>
        /// Online 쇼핑몰 상품동기화(체크된 상품)
        /// </summary>
        /// <returns></returns>
        private bool BrinelixProdSyncValid()
        {
            #region Main
            // Shows a message and returns false when no products are loaded or none are selected
            // in dataGrid1.
            int nChkCnt = 0;

            if (m_dtTable == null)
            {
                System.Windows.MessageBox.Show("검색된 상품자료가 없습니다.", J3Main.Properties.Resources.Str01055);
                return false;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("선택된 상품자료가 없습니다.", J3Main.Properties.Resources.Str01055);
                return false;
            }

            nChkCnt = 0;

            if (dataGrid1.SelectedItems.Count > 0)
            {
                nChkCnt++;
            }

            if (nChkCnt == 0)
            {
                System.Windows.MessageBox.Show("선택한 상품 중 동기화 가능 상품이 없습니다.", J3Main.Properties.Resources.Str01055);
                return false;
            }

            return true;
            #endregion //Main
        }

        /// <summary>
        /// Online쇼핑몰(MARSA)의 Brinelix_Production 테이블을 읽어와서 Hosting_Production으로 동기화 시킨다.
        /// </summary>
        private void BrinelixProdSyncMain()
        {
            #region Main
            // Reads every shop Product row once, then passes each selected grid row to
            // BrinelixProdSyncSub and sets hpfsync to 1 on the rows that synced.
            string sQryBrinelix = string.Empty;
            DataTable dtBrinelixProd = null;
            double fRecCnt = 0;

            sQryBrinelix = @"SELECT";
            sQryBrinelix += @" a.id, a.productStatus, a.productCategory, a.stock,";
            sQryBrinelix += @" a.price, a.discountPrice, a.`name`, a.thumbnail,";
            sQryBrinelix += @" a.isShown, a.mjCode";
            sQryBrinelix += @" FROM Product AS a";

            dtBrinelixProd = GVar.Db_Brinelix.GetDataTable(sQryBrinelix, true, false);

            // A null table means the read failed; no progress dialog is shown and nothing is
            // synced.
            if (dtBrinelixProd == null)
            {
                System.Windows.MessageBox.Show("쇼핑몰 상품정보를 가져오는데 실패하였습니다.", "확인");
                return;
            }

            fRecCnt = double.Parse(dataGrid1.SelectedItems.Count.ToString());

            int nCount = 0;

            var dlg = new ProgressDialog();

            // The dialog text says image sync is included; the image work happens inside
            // ModBrinelixProc.
            dlg.Show(Owner, "동기화처리중[이미지동기화포함]...", fRecCnt);

            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (var item in dataGrid1.SelectedItems)
                {
                    DataRow nRow = ((DataRowView)item).Row;

                    if (BrinelixProdSyncSub(nRow, dtBrinelixProd))
                    {
                        nRow["hpfsync"] = 1;

                        nCount++;
                    }

                    dlg.Increase();
                }
            }

            dlg.Close();
            #endregion //Main
        }

        /// <summary>
        /// Online 쇼핑몰 상품동기화(_nRow 헤더정보 정보 Update Or Insert, 이미지 복사)
        /// </summary>
        /// <param name="_nRow"></param>
        /// <returns></returns>
        private bool BrinelixProdSyncSub(DataRow _nRow, DataTable _dtShopProdTable)
        {
            #region Main
            // Matches the row to a shop product by mjCode equal to the row's code; it calls
            // UpdateProdSync with the first match, or InsertProdSync when there is no match, and
            // returns that call's result.
            bool bRet = false;

            bool bInsert = true;
            DataRow shopRow = null;
            string sCode = string.Empty;

            // With an empty shop table every product is inserted.
            if (_dtShopProdTable.Rows.Count > 0)
            {
                DataRow[] drRows = _dtShopProdTable.Select(@" mjCode = '" + EscapeFilterValue(_nRow["code"]) + "'");

                if (drRows.Length > 0)
                {
                    shopRow = drRows[0];

                    bInsert = false;
                }
            }

            if (bInsert)
            {
                // Insert
                if (ModBrinelixProc.InsertProdSync(_nRow, false, true))
                {
                    bRet = true;
                }
                else
                {
                    bRet = false;
                }
            }
            else
            {
                // Update
                if (ModBrinelixProc.UpdateProdSync(_nRow, shopRow, false, true))
                {
                    bRet = true;
                }
                else
                {
                    bRet = false;
                }
            }

            return bRet;
            #endregion //Main
        }

        /// <summary>
        /// Online 쇼핑몰 동기화 Refresh
        /// </summary>
        private void ReFreshBrinelixProdSync()
        {
            #region Main
            // Marks hpfsync = 1 on each loaded product whose code appears as a non-empty mjCode in
            // the shop Product table; it only sets the flag and never clears it.
            string sQryBrinelix = string.Empty;
            DataTable dtBrinelixProd = null;

            sQryBrinelix = @"SELECT a.id, a.mjCode";
            sQryBrinelix += @" FROM `Product` AS a";

            dtBrinelixProd = GVar.Db_Brinelix.GetDataTable(sQryBrinelix, true, false);

            if (dtBrinelixProd == null)
            {
                return;
            }

            if (dtBrinelixProd.Rows.Count == 0)
            {
                return;
            }

            for (int i = 0; i < dtBrinelixProd.Rows.Count; i++)
            {
                DataRow nRow = dtBrinelixProd.Rows[i];

                // Shop products with an empty mjCode are not linked to any local product.
                if (nRow["mjCode"].ToString() != "")
                {
                    DataRow[] drRows;

                    drRows = m_dtTable.Select(@" code = '" + EscapeFilterValue(nRow["mjCode"]) + "'");

                    if (drRows.Length > 0)
                    {
                        // Only the first matching local row is marked.
                        drRows[0]["hpfsync"] = 1;
                    }
                }
            }
            #endregion //Main
        }

        /// <summary>
        /// Online 쇼핑몰 동기화 Refresh
        /// </summary>
        /// <param name="_nRow"></param>
        private void ReFreshBrinelixProdSyncRow(DataRow _nRow)
        {
            #region Main
            // Checks a single row against the shop: hpfsync is set to 1 when at least one shop
            // Product has mjCode equal to its code.
            string sQryBrinelix = string.Empty;

            sQryBrinelix = @"SELECT COUNT(*) AS cnt FROM `Product` AS a";
            sQryBrinelix += @" WHERE";
            sQryBrinelix += @" a.mjCode = '" + EscapeSqlValue(_nRow["code"]) + "'";

            if (GMod.ConvertToInt(GVar.Db_Brinelix.ExecuteScalar(sQryBrinelix, true)) > 0)
            {
                _nRow["hpfsync"] = 1;
            }

            // AcceptChanges runs whether or not a match was found, so the row ends with no pending
            // changes at all.
            _nRow.AcceptChanges();
            #endregion //Main
        }

        /// <summary>
        /// Online 쇼핑몰 카테고리 동기화 테스트용 (A동분류)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBrinelixCategory_Click(object sender, RoutedEventArgs e)
        {
            #region Main

            #endregion //Main
        }
        #endregion //MARSA
    }
}
