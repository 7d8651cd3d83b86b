/*
 * Handles the search boxes of the mall goods tab, the remembered heights of the multi-mapping and
 * mapping-check dock panels, and the filters and deletion of the mapping-check tab. Filter changes
 * are written to m_cfgForm and then re-run the query by raising a Click on btnQuery, whose handler
 * refreshes whichever tab is selected. Deletion removes rows from godo5_prod one at a time. It
 * then drops the same rows from m_dtTable_Check by their rownum key, so the grid follows without a
 * new query.
 */
using System;
using System.Data;
using MjLib;
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpf.Grid;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;


namespace J3Main
{
    public partial class Godo5ProdcutManageUC : MdiChildCommon
    {
        #region cmbDateType (고도몰5상품동기화)
        /// <summary>
        /// An empty RemovedItems list means the first selection, such as the index restored in
        /// InitControls_MallProd, so nothing is saved again. Index 0 sends no date filter in the
        /// refresh methods, so the date range picker is hidden for it.
        /// </summary>
        private void cmbDateType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            // Stored as text and read back with int.Parse at start-up, so the value must stay a
            // plain integer such as "2".
            m_cfgForm.SetValue("고도몰5날짜Type", cmbDateType.SelectedIndex.ToString());

            if (cmbDateType.SelectedIndex == 0)
                dtpDate_MainProd.Visibility = System.Windows.Visibility.Collapsed;
            else
                dtpDate_MainProd.Visibility = System.Windows.Visibility.Visible;
        }
        #endregion

        #region txtGoodsNm (상품명)

        /// <summary>
        /// Enter runs the open tab's query through btnQuery and marks the key handled. Focus comes
        /// back to this box only when the goods table is null or empty, so a search with results
        /// leaves focus on the grid the refresh focused.
        /// </summary>
        private void txtGoodsNm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;

                if (m_dtTable_Shop == null)
                    txtGoodsNm.Focus();
                else
                {
                    if (m_dtTable_Shop.Rows.Count == 0)
                        txtGoodsNm.Focus();
                }
            }
        }
        #endregion

        #region txtGoodsNo (상품코드)
        /// <summary>
        /// Same Enter handling as txtGoodsNm_KeyDown, returning focus to the goods number box after
        /// an empty search.
        /// </summary>
        private void txtGoodsNo_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;

                if (m_dtTable_Shop == null)
                    txtGoodsNo.Focus();
                else
                {
                    if (m_dtTable_Shop.Rows.Count == 0)
                        txtGoodsNo.Focus();
                }
            }
        }
        #endregion

        #region txtGoodsCd (자체상품코드)
        /// <summary>
        /// Same Enter handling again, for the own-code box.
        /// </summary>
        private void txtGoodsCd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;

                if (m_dtTable_Shop == null)
                    txtGoodsCd.Focus();
                else
                {
                    if (m_dtTable_Shop.Rows.Count == 0)
                        txtGoodsCd.Focus();
                }
            }
        }
        #endregion

        #region 도킹
        #region Mutil
        /// <summary>
        /// Restores the saved height of the multi-mapping panel, 90 pixels when none is stored. It
        /// also seeds m_MutilH so the docking handlers below have a height before any resize. The
        /// stored text must parse as Int32.
        /// </summary>
        private void dockFindSetting_Mutil()
        {
            string sHeight = string.Empty;
            sHeight = m_cfgForm.GetValue("lap_MutilProd", "90");
            lap_MutilProd.ItemHeight = new GridLength(Int32.Parse(sHeight), GridUnitType.Pixel);
            m_MutilH = sHeight;
        }

        /// <summary>
        /// Relabels and trims the panel's context menu through SetMenuState; a menu that is not an
        /// ItemContextMenu arrives as null and is ignored there.
        /// </summary>
        private void dockManager_MutilProd_ShowingMenu(object sender, ShowingMenuEventArgs e)
        {
            ItemContextMenu cMenu = e.Menu as ItemContextMenu;
            SetMenuState(cMenu);
        }

        /// <summary>
        /// Puts the panel back to the last height recorded by lap_MutilProd_SizeChanged when
        /// docking starts; an empty m_MutilH leaves the height untouched.
        /// </summary>
        private void dockManager_MutilProd_DockItemStartDocking(object sender, ItemCancelEventArgs e)
        {
            if (m_MutilH != "")
                lap_MutilProd.ItemHeight = new GridLength(Int32.Parse(m_MutilH), GridUnitType.Pixel);
        }

        /// <summary>
        /// Hiding the panel reapplies the same remembered height, so ItemHeight still holds the
        /// visible height when CloseDockSetting saves it.
        /// </summary>
        private void dockManager_MutilProd_DockItemHidden(object sender, ItemEventArgs e)
        {
            if (m_MutilH != "")
                lap_MutilProd.ItemHeight = new GridLength(Int32.Parse(m_MutilH), GridUnitType.Pixel);
        }

        /// <summary>
        /// Only heights seen while the panel is visible are recorded, so the size it takes while
        /// hidden does not overwrite the remembered one. The height is truncated to whole pixels,
        /// e.g. 137.6 becomes "137", because the restore handlers read it with Int32.Parse.
        /// </summary>
        private void lap_MutilProd_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.HeightChanged)
            {
                if (lap_MutilProd.IsHidden == false)
                    m_MutilH = ((int)e.NewSize.Height).ToString();
            }
        }
        #endregion 
        #region Check
        /// <summary>
        /// Same height restore as dockFindSetting_Mutil for the mapping-check panel, using the
        /// lap_CheckProd key and m_CheckH; the handlers below mirror the multi-mapping ones.
        /// </summary>
        private void dockFindSetting_Check()
        {
            string sHeight = string.Empty;
            sHeight = m_cfgForm.GetValue("lap_CheckProd", "90");
            lap_CheckProd.ItemHeight = new GridLength(Int32.Parse(sHeight), GridUnitType.Pixel);
            m_CheckH = sHeight;
        }

        private void dockManager_CheckProd_ShowingMenu(object sender, ShowingMenuEventArgs e)
        {
            ItemContextMenu cMenu = e.Menu as ItemContextMenu;
            SetMenuState(cMenu);
        }

        private void dockManager_CheckProd_DockItemStartDocking(object sender, ItemCancelEventArgs e)
        {
            if (m_CheckH != "")
                lap_CheckProd.ItemHeight = new GridLength(Int32.Parse(m_CheckH), GridUnitType.Pixel);
        }

        private void dockManager_CheckProd_DockItemHidden(object sender, ItemEventArgs e)
        {
            if (m_CheckH != "")
                lap_CheckProd.ItemHeight = new GridLength(Int32.Parse(m_CheckH), GridUnitType.Pixel);
        }

        private void lap_CheckProd_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.HeightChanged)
            {
                if (lap_CheckProd.IsHidden == false)
                    m_CheckH = ((int)e.NewSize.Height).ToString();
            }
        }
        #endregion Check
        #endregion 도킹

        #region cmbProduct_C (상품구분_상품매핑확인) And FindBox (상품찾기_상품매핑)
        /// <summary>
        /// Skips the initial selection, then saves the chosen category and re-runs the query. When
        /// SelectedValue is null, the key is written back with its own stored value (default "-1"),
        /// so the last saved category is kept.
        /// </summary>
        private void cmbProduct_C_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            if (cmbProduct_C.SelectedValue != null)
                m_cfgForm.SetValue("cmbProduct_C", cmbProduct_C.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbProduct_C", m_cfgForm.GetValue("cmbProduct_C", "-1"));

            // Raising the routed Click reaches btnQuery_Click and thus RefreshSheetMain for the
            // current tab; focus then moves to the check grid.
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            dataGrid_CheckSync.View.Focus();
        }

        /// <summary>
        /// Opens the category picker in search mode; only a confirmed dialog sets the combo, saves
        /// the value and re-queries. Setting SelectedValue here can also raise
        /// cmbProduct_C_SelectionChanged, which saves and queries on its own.
        /// </summary>
        private void btnProduct_C_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow window = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            window.Owner = this.Owner;

            bool? dialogResult = window.ShowDialog();

            if (dialogResult == true)
            {
                cmbProduct_C.SelectedValue = window.Code2_Sub_Result;

                if (cmbProduct_C.SelectedValue != null)
                    m_cfgForm.SetValue("cmbProduct_C", cmbProduct_C.SelectedValue.ToString());
                else
                    m_cfgForm.SetValue("cmbProduct_C", m_cfgForm.GetValue("cmbProduct_C", "-1"));

                btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                dataGrid_CheckSync.View.Focus();
            }
        }

        /// <summary>
        /// The find box reports whether a product was picked; only a success re-runs the query,
        /// which then filters on fbProduct_C.Code.
        /// </summary>
        private void fbProduct_C_AfterFind(object sender, bool succ)
        {
            if (succ)
            {
                btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            }
        }
        #endregion cmbProduct_C (상품구분) AND FindBox_C (상품찾기)        

        #region txtFind_C (상품검색)
        /// <summary>
        /// Enter runs the query; afterwards focus returns to the search box only when the check
        /// table came back empty.
        /// </summary>
        private void txtFind_C_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;

                if (m_dtTable_Check.Rows.Count == 0)
                    txtFind_C.Focus();
            }
        }
        #endregion txtFind_C (상품검색)

        #region btnFindSetup_C (상품검색설정정보)
        /// <summary>
        /// Shows the search-field setup popup centred under the button; the fields ticked there
        /// decide whether and how txtFind_C adds a condition in RefreshSheet_CheckSync.
        /// </summary>
        private void btnFindSetup_C_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow_C.ShowDialog(btnFindSetup_C, HorizontalAlignment.Center);
        }
        #endregion

        #region btnCheckSyncDel (매핑삭제처리)
        /// <summary>
        /// Order of guards: input permission, a loaded and non-empty result, at least one selected
        /// row, then a Yes answer. The wait cursor covers the whole deletion, and focus returns to
        /// the grid afterwards.
        /// </summary>
        private void btnCheckSyncDel_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, J3Main.DbObject.AuthorityType.INPUT, false, true, true))
                return;

            if (m_dtTable_Check == null)
            {
                System.Windows.MessageBox.Show("매핑삭제할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }

            if (m_dtTable_Check.Rows.Count == 0)
            {
                System.Windows.MessageBox.Show("매핑삭제할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }

            if (dataGrid_CheckSync.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("매핑삭제할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }

            if (MsgBox.ShowYesNo("정말 선택한 상품의 매핑정보를 삭제하시겠습니까?", "매핑삭제처리", false) == MessageBoxResult.No)
            {
                return;
            }

            this.Cursor = System.Windows.Input.Cursors.Wait;
            DelCheckSyncProd();
            this.Cursor = System.Windows.Input.Cursors.Arrow;

            dataGrid_CheckSync.View.Focus();
        }

        /// <summary>
        /// Deletes one godo5_prod row per selected grid row, matched on mall key, product code,
        /// goods number and option number. All four are read from the row itself rather than from
        /// the key combo. A negative result from ExecuteNonQuerySilent stops the loop and the
        /// method returns false; rows deleted before that point are still removed from the grid.
        /// </summary>
        private bool DelCheckSyncProd()
        {
            string sSql = string.Empty;
            bool bReturn = true;

            string sParam = string.Empty;
            string sRowNum = string.Empty;

            // The selection count becomes the progress dialog's maximum, one step per row.
            double iRetCnt = double.Parse(dataGrid_CheckSync.SelectedItems.Count.ToString());

            MjWpfForms.ProgressDialog objProgress = new MjWpfForms.ProgressDialog();
            objProgress.Show(this.Owner, "매핑상품 삭제중...", (double)iRetCnt);

            foreach(DataRowView rows in dataGrid_CheckSync.SelectedItems)
            {
                DataRow nRow = rows.Row;
                sRowNum = nRow["rownum"].ToString();
                
                sSql = "DELETE FROM godo5_prod";
                sSql += " WHERE ";
                sSql += " g5_kcode = " + nRow["g5_kcode"].ToString();
                sSql += " AND pcode = " + nRow["code"].ToString();
                sSql += " AND g5_pmcode = '" + EscapeSql(nRow["g5_pmcode"].ToString()) + "'";
                sSql += " AND g5_pdcode = '" + EscapeSql(nRow["g5_pdcode"].ToString()) + "'";
                if (GVar.Db.ExecuteNonQuerySilent(sSql) < 0)
                {
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                    objProgress.Close();
                    bReturn = false;
                    break;
                }

                // The rownum values of successful rows are gathered as text with a leading comma,
                // e.g. rows 3 and 7 give ",3,7".
                sParam += string.Format(",{0}", sRowNum);
                objProgress.Increase();
            }
            objProgress.Close();

            // Local rows are removed only after the loop, so SelectedItems is not changed while it
            // is being enumerated. Substring(1) drops the leading comma, so ",3,7" splits into "3"
            // and "7". Each is passed to DataRowDelete as a rownum, the primary key set in
            // RefreshSheet_CheckSync.
            if(sParam != string.Empty)
            {
                string[] sArrRows = sParam.Substring(1).Split(',');
                for(int i= 0; i<sArrRows.Length;i++)
                {
                    GVar.Db.DataRowDelete(m_dtTable_Check, sArrRows[i]);
                }
            }

            return bReturn;
        }


        #endregion

        #region dataGrid_CheckSync
        /// <summary>
        /// Supplies the unbound colC_auto_name cell from the autoyn field: 0 gives 자동 (automatic),
        /// 1 gives 수동 (manual), and DBNull or any other number leaves an empty string.
        /// AddSyncProdCheck uses the same 0 and 1 meaning when it labels multi-tab rows, and manual
        /// mappings are inserted with autoyn 1.
        /// </summary>
        private void dataGrid_CheckSync_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {
                if (e.Column == this.colC_auto_name)
                {
                    string sPatientInfo = string.Empty;
                    if (e.GetListSourceFieldValue("autoyn") != System.DBNull.Value)
                    {
                        int iTemp = Convert.ToInt32(e.GetListSourceFieldValue("autoyn"));
                        if (iTemp == 0)
                            sPatientInfo = "자동";
                        else if (iTemp == 1)
                            sPatientInfo = "수동";
                    }
                    e.Value = sPatientInfo;
                }
            }
        }
        #endregion

        
    }
}
