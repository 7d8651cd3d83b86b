/*
 * Drives the multi-mapping tab, where mall goods fetched page by page through ModGodo5 are matched
 * to local products, and builds the mapping-check query. RefreshSheet_MutilSync fills
 * m_dtTable_Mutil from the goods and add-goods searches. AddSyncProdCheck then appends local
 * product columns and fills them from godo5_prod via m_dtTable_Sync, after which the mapping
 * filter may replace the table with a filtered copy. Validating the pname cell opens a product
 * finder, and SyncManualProd stores the choice through SaveSyncManualProd before updating the row.
 * DelSyncProd removes only manual mappings and blanks the row's product columns.
 */
using System;
using System.Data;
using System.Linq;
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
        #region dataview_Mutil
        /// <summary>
        /// Lets Enter skip read-only cells: when the grid moves to a new column because Enter was
        /// pressed or flagged, a column that IsTabStopColumn rejects is passed over with
        /// MoveNextCell. Arrow keys and mouse clicks can still land on such a column, since both
        /// guards must pass first.
        /// </summary>
        private void dataGrid_MutilSync_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // Ignores column changes raised before the control has finished initializing.
            if (!IsInitialized) { return; }
            if (!(Keyboard.IsKeyDown(System.Windows.Input.Key.Return) || dataGrid_MutilSync.IsEnterKeyPressed)) { return; }
            if (!IsTabStopColumn(e.NewColumn.FieldName))
            {
                dataview_Mutil.MoveNextCell();
            }
        }

        /// <summary>
        /// A column is a tab stop unless its AllowEditing is False. Unknown field names return
        /// false, so they are skipped too.
        /// </summary>
        private bool IsTabStopColumn(string _fieldName)
        {
            bool bReturn = true;
            if (dataGrid_MutilSync.Columns[_fieldName] == null)
            {
                return false;
            }
            // The property value is a boxed DefaultBoolean; Default and True both leave bReturn
            // true, so only an explicit False removes the column.
            if ((DevExpress.Utils.DefaultBoolean) dataGrid_MutilSync.Columns[_fieldName].GetValue(ColumnBase.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.False)
            {
                bReturn = false;
            }
            return bReturn;
        }

        private void dataGrid_MutilSync_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            dataGrid_MutilSync.RowChangedSelection(e);
        }

        /// <summary>
        /// Reacts only to Enter while an editor is open on the pname column. When both the stored
        /// cell value and the editor text are empty, the editor value is set to 1 and straight back
        /// to empty. The editor has then gone through a value change even though its final text is
        /// unchanged. An empty value reaching GridColumn_Pname_Validate seeds the finder with an
        /// empty string.
        /// </summary>
        private void dataview_Mutil_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;

            if (dataGrid_MutilSync.View.ActiveEditor == null) return;
           
            if (!new string[] {"pname"}.Contains(dataGrid_MutilSync.CurrentColumn.FieldName)) return;

            string sCurVal = string.Empty;
            string sBeforeVal = string.Empty;

            if (dataGrid_MutilSync.GetFocusedValue() != null) sCurVal = dataGrid_MutilSync.GetFocusedValue().ToString();
            if (dataGrid_MutilSync.View.ActiveEditor != null && dataGrid_MutilSync.View.ActiveEditor.EditValue != null) sBeforeVal = dataGrid_MutilSync.View.ActiveEditor.EditValue.ToString();
            if (sCurVal == string.Empty && sBeforeVal == string.Empty)
            {
                dataGrid_MutilSync.View.ActiveEditor.EditValue = 1;
                dataGrid_MutilSync.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        private void dataview_Mutil_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            object oldValue = e.OldValue;
            object newValue = e.Value;
        }

        /// <summary>
        /// With exactly one row in the multi table, focusing the view opens the editor on the
        /// current cell if none is open; with no table or more rows nothing happens.
        /// </summary>
        private void dataview_Mutil_GotFocus(object sender, RoutedEventArgs e)
        {
            if (m_dtTable_Mutil != null && m_dtTable_Mutil.Rows.Count == 1)
            {
                if (dataview_Mutil.ActiveEditor == null)
                {
                    dataview_Mutil.ShowEditor();
                }
            }
        }

        /// <summary>
        /// Guards the pname editor only. Rows whose syncstate is 자동, which AddSyncProdCheck sets
        /// for autoyn 0 mappings, cannot be edited and show a one-second floating notice. Other
        /// rows need input permission each time the editor would open. Other columns are not
        /// restricted here.
        /// </summary>
        private void dataview_Mutil_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            DataRowView dr = (DataRowView)e.Row;
            bool bNotEditYn = false;
            if(dr["syncstate"].ToString() == "자동")
            {
                bNotEditYn = true;
            }

            if (object.ReferenceEquals(e.Column, this.colM_pname))
            {
                if (bNotEditYn == true)
                {
                    MjWpfForms.FloatMsg.Show("자동매핑건 수정불가", false, 1000);
                    e.Cancel = true;
                    return;
                }
                else
                {
                    if (!GVar.Auth.CheckAuth(this.GetType().Name, J3Main.DbObject.AuthorityType.INPUT, false, true, true))
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Validating pname opens a product search seeded with the typed text. Which window appears
        /// depends on two PC options, and the Dalvazo option is checked first. A chosen product is
        /// mapped at once; cancelling closes the editor.
        /// </summary>
        private void GridColumn_Pname_Validate(object sender, GridCellValidationEventArgs e)
        {
            DataRow drFocus = null;
            DataRowView rowView = (DataRowView)e.Row;
            // The list index is captured before the modal finder opens. SyncManualProd uses it as
            // a row index into m_dtTable_Mutil, so grid list order and table row order must agree.
            int findedListIndex = dataGrid_MutilSync.GetListIndexByRowHandle(e.RowHandle);
            // PC options are kept as "True"/"False" text with "False" as default; bool.Parse
            // throws on any other text.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", false.ToString())) == true)
            {
                ProductDalvazoFindWindow.Params Parms = new ProductDalvazoFindWindow.Params((e.Value == null) ? string.Empty : e.Value.ToString());
                Parms.IsAllowMultiSelect = false;
                Parms.IsAllowProdAddNew = false;

                drFocus = J3Main.DbObject.TableBase.ShowFindWindow(new J3Main.DbObject.ProductTable.DataFind(),
                                                                   Parms,
                                                                   Window.GetWindow(this));
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", false.ToString())) == false)
            {
                // With the first option off, the full finder is used unless the short-form option
                // reads True, which selects the informal finder below. Each finder allows one
                // selection and no adding of new products, and each searches ProductTable.
                ProductFindWindow.Params Parms = new ProductFindWindow.Params((e.Value == null) ? string.Empty : e.Value.ToString());
                Parms.IsAllowMultiSelect = false;
                Parms.IsAllowProdAddNew = false;

                drFocus = J3Main.DbObject.TableBase.ShowFindWindow(new J3Main.DbObject.ProductTable.DataFind(),
                                                                   Parms,
                                                                   Window.GetWindow(this));
            }
            else
            {
                ProductInformalFindWindow.Params Parms = new ProductInformalFindWindow.Params((e.Value == null) ? string.Empty : e.Value.ToString());
                Parms.IsAllowMultiSelect = false;
                Parms.IsAllowProdAddNew = false;

                drFocus = J3Main.DbObject.TableBase.ShowFindWindow(new J3Main.DbObject.ProductTable.DataFind(),
                                                                   Parms,
                                             Window.GetWindow(this));
            }
            // A null row means the finder was closed without a choice, so the editor is closed
            // without writing. When Enter started the validation, the focus stays on this cell.
            if (drFocus != null)
            {
                SyncManualProd(findedListIndex, drFocus, true);
            }
            else
            {
                dataGrid_MutilSync.View.HideEditor();
                if (dataGrid_MutilSync.IsEnterKeyPressed)
                {
                    dataGrid_MutilSync.StayCurrentCell(e);
                }
            }
        }
        /// <summary>
        /// Saves first and changes the grid row only when SaveSyncManualProd succeeds, so the row
        /// never shows a mapping that was not stored. On failure a message box appears and the row
        /// keeps its old values.
        /// </summary>
        private void SyncManualProd(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor)
        {
            DataRow nRow = m_dtTable_Mutil.Rows[_listindex];
            // The cast unboxes, so the finder row's code must be a boxed int; another numeric type
            // throws InvalidCastException.
            int iPcode = (int)_prodFindedRow["code"];

            if (SaveSyncManualProd(nRow, iPcode))
            {
                // While the pname editor is active, its EditValue receives the product name, so
                // the editor commits the name and not the typed search text. Other callers write
                // the row column directly.
                if (_isActiveEditor)
                    dataGrid_MutilSync.View.ActiveEditor.EditValue = _prodFindedRow["name"];
                else
                    nRow["pname"] = _prodFindedRow["name"];

                nRow["pcode"] = iPcode;
                nRow["pcode1"] = _prodFindedRow["code1"];
                nRow["pcode2"] = _prodFindedRow["code2"];
                nRow["pnorm"] = _prodFindedRow["norm"];
                // Marks the row 수동 so DelSyncProd may delete it and ShowingEditor keeps it
                // editable.
                nRow["syncstate"] = "수동";
            }
            else
            {
                System.Windows.MessageBox.Show("매핑처리시 오류가 발생하였습니다.", "확인");
            }
        }

        /// <summary>
        /// Replaces the row's stored mapping with one to _iPcode. When the row already has a pcode
        /// and exactly one godo5_prod row matches key, product, goodsNo and sno, that row is
        /// deleted first; a count of 0 or more than 1 leaves the table as it is. The new row is
        /// inserted with autoyn 1. The method returns true only when the insert affects at least
        /// one row.
        /// </summary>
        private bool SaveSyncManualProd(DataRow _dtRow, int _iPcode)
        {
            //==========================
            // 중복 데이터 있을시 제거
            //==========================
            string sSql = string.Empty;
            if (_dtRow["pcode"].ToString() != "") //현재 기본 상품이 등록된 상품이라면
            {
                sSql = "SELECT COUNT(*) AS cnt FROM godo5_prod AS a";
                sSql += " WHERE";
                sSql += " a.g5_kcode = " + cmbGodo5_Key.SelectedValue?.ToString();
                sSql += " AND a.pcode = " + _dtRow["pcode"].ToString();
                sSql += " AND a.g5_pmcode = '" + EscapeSql(_dtRow["goodsNo"].ToString()) + "'";
                sSql += " AND a.g5_pdcode = '" + EscapeSql(_dtRow["sno"].ToString()) + "'";

                if (int.Parse(GVar.Db.ExecuteScalar(sSql)) == 1)
                {
                    sSql = "DELETE FROM godo5_prod";
                    sSql += " WHERE ";
                    sSql += " g5_kcode = " + cmbGodo5_Key.SelectedValue?.ToString();
                    sSql += " AND pcode = " + _dtRow["pcode"].ToString();
                    sSql += " AND g5_pmcode = '" + EscapeSql(_dtRow["goodsNo"].ToString()) + "'";
                    sSql += " AND g5_pdcode = '" + EscapeSql(_dtRow["sno"].ToString()) + "'";

                    GVar.Db.ExecuteNonQuerySilent(sSql);
                }
            }


            // godo5_prod 저장
            sSql = string.Format("INSERT INTO  {0} (g5_kcode, pcode, g5_pmcode, g5_pdcode, g5_pname, g5_opname, g5_goodsPrice," +
                "g5_fixedPrice, g5_costPrice, g5_optionPrice, g5_tax_yn, data_created, data_creator, data_updater, autoyn) VALUES (",
            "godo5_prod");

            // The values follow the INSERT column list in order: key, product code, goodsNo, sno,
            // goodsNm, optionValue1, and the goods, fixed, cost and option prices. Then come
            // taxFreeFl, NOW() for data_created, the login user as creator and updater, and
            // finally autoyn 1. Text passes through EscapeSql inside quotes and amounts through
            // SqlNumber.
            sSql = sSql + " " + cmbGodo5_Key.SelectedValue?.ToString();
            sSql = sSql + ", " + _iPcode.ToString();
            sSql = sSql + ", '" + EscapeSql(_dtRow["goodsNo"]?.ToString()) + "'";
            sSql = sSql + ", '" + EscapeSql(_dtRow["sno"]?.ToString()) + "'";
            sSql = sSql + ", '" + EscapeSql(_dtRow["goodsNm"]?.ToString()) + "'";
            sSql = sSql + ", '" + EscapeSql(_dtRow["optionValue1"]?.ToString()) + "'";
            sSql = sSql + ", " + SqlNumber(_dtRow["goodsPrice"]);
            sSql = sSql + ", " + SqlNumber(_dtRow["fixedPrice"]);
            sSql = sSql + ", " + SqlNumber(_dtRow["costPrice"]);
            // An empty optionPrice, from DBNull or empty text, is written as 0; SqlNumber alone
            // would give the quoted empty literal ''.
            if (_dtRow["optionPrice"].ToString() == "")
                sSql = sSql + ", 0";
            else
                sSql = sSql + ", " + SqlNumber(_dtRow["optionPrice"]);
            sSql = sSql + ", '" + EscapeSql(_dtRow["taxFreeFl"]?.ToString()) + "'";
            sSql = sSql + ", NOW()";
            sSql = sSql + ", " + GVar.LoginUser.UserCode.ToString();
            sSql = sSql + ", " + GVar.LoginUser.UserCode.ToString();
            sSql += ", 1";
            sSql += " )";

            if (GVar.Db.ExecuteNonQuerySilent(sSql) > 0) return true;
            else return false;
        }

        /// <summary>
        /// Guards in order: input permission, a loaded non-empty table, at least one selected row
        /// and a Yes answer. The prompt says automatic mappings are not deleted, which DelSyncProd
        /// enforces by checking syncstate.
        /// </summary>
        private void btnMutilSyncDel_Click(object sender, RoutedEventArgs e)
        {                                                     
            if (!GVar.Auth.CheckAuth(this.GetType().Name, J3Main.DbObject.AuthorityType.INPUT, false, true, true))
                return;

            if (m_dtTable_Mutil == null)
            {
                System.Windows.MessageBox.Show("매핑삭제할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }

            if (m_dtTable_Mutil.Rows.Count == 0)
            {
                System.Windows.MessageBox.Show("매핑삭제할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }

            if (dataGrid_MutilSync.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("매핑삭제할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }

            if (MsgBox.ShowYesNo("정말 선택한 상품의 매핑정보를 삭제하시겠습니까?\n\n자동 매핑건은 삭제되지 않습니다.", "매핑삭제처리", false) == MessageBoxResult.No)
            {
                return;
            }

            this.Cursor = System.Windows.Input.Cursors.Wait;
            DelSyncProd();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Deletes the stored mapping of each selected row that has a pcode and syncstate 수동.
        /// Automatic and unmapped rows are passed over but still advance the progress bar, so it
        /// always reaches the selection count. The godo5_prod row is found by the combo's key plus
        /// the row's pcode, goodsNo and sno.
        /// </summary>
        private void DelSyncProd()
        {
            string sSql = string.Empty;

            double iRetCnt = double.Parse(dataGrid_MutilSync.SelectedItems.Count.ToString());

            MjWpfForms.ProgressDialog objProgress = new MjWpfForms.ProgressDialog();
            objProgress.Show(this.Owner, "고도몰5 상품 삭제중...", (double)iRetCnt);

            foreach (DataRowView rows in dataGrid_MutilSync.SelectedItems)
            {
                DataRow nRow = rows.Row;
                if (nRow["pcode"].ToString() != "" && nRow["syncstate"].ToString() == "수동")
                {
                    sSql = "DELETE FROM godo5_prod";
                    sSql += " WHERE ";
                    sSql += " g5_kcode = " + cmbGodo5_Key.SelectedValue?.ToString();
                    sSql += " AND pcode = " + nRow["pcode"].ToString();
                    sSql += " AND g5_pmcode = '" + EscapeSql(nRow["goodsNo"].ToString()) + "'";
                    sSql += " AND g5_pdcode = '" + EscapeSql(nRow["sno"].ToString()) + "'";
                    // The row is reset only when the delete affected at least one row. pcode1 goes
                    // back to empty text, the DefaultValue given in AddSyncProdCheck, while the
                    // other product columns and syncstate become DBNull.
                    if (GVar.Db.ExecuteNonQuerySilent(sSql) > 0)
                    {
                        // 매핑이 끊어진 상태
                        nRow["pcode"] = DBNull.Value;
                        nRow["pcode1"] = string.Empty;
                        nRow["pcode2"] = DBNull.Value;
                        nRow["pname"] = DBNull.Value;
                        nRow["pnorm"] = DBNull.Value;
                        nRow["syncstate"] = DBNull.Value;
                    }
                }
                objProgress.Increase();
            }
            objProgress.Close();
        }

        #endregion dataview_Mutil

        #region cmbSycnYn_Mutil (매핑상태)
        /// <summary>
        /// Saves the filter index and rebuilds the multi tab straight away; RefreshSheet_MutilSync
        /// applies this filter only after fetching every page again.
        /// </summary>
        private void cmbSycnYn_Mutil_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            m_cfgForm.SetValue("cmbSycnYn_Mutil", cmbSycnYn_Mutil.SelectedIndex.ToString());

            this.Cursor = System.Windows.Input.Cursors.Wait;
            RefreshSheet_MutilSync();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }
        #endregion

        #region cmbDateType_Mutil (멀티상품매핑 일자구분)
        /// <summary>
        /// Mirrors cmbDateType_SelectionChanged for the multi tab, saving under its own key and
        /// hiding the date picker for index 0.
        /// </summary>
        private void cmbDateType_Mutil_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            m_cfgForm.SetValue("고도몰5날짜Type_멀티", cmbDateType_Mutil.SelectedIndex.ToString());

            if (cmbDateType_Mutil.SelectedIndex == 0)
                dtpDate_MainProd_Mutil.Visibility = System.Windows.Visibility.Collapsed;
            else
                dtpDate_MainProd_Mutil.Visibility = System.Windows.Visibility.Visible;
        }
        #endregion

        #region txtGoodsNm_Mutil / txtGoodsNo_Mutil / txtGoodsCd_Mutil
        /// <summary>
        /// Enter runs the query for the open tab and returns focus to this box when the multi table
        /// is null or empty; the goods number and own-code handlers below behave the same way.
        /// </summary>
        private void txtGoodsNm_Mutil_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;

                if (m_dtTable_Mutil == null)
                    txtGoodsNm_Mutil.Focus();
                else
                {
                    if (m_dtTable_Mutil.Rows.Count == 0)
                        txtGoodsNm_Mutil.Focus();
                }
            }
        }

        private void txtGoodsNo_Mutil_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;

                if (m_dtTable_Mutil == null)
                    txtGoodsNo_Mutil.Focus();
                else
                {
                    if (m_dtTable_Mutil.Rows.Count == 0)
                        txtGoodsNo_Mutil.Focus();
                }
            }
        }

        private void txtGoodsCd_Mutil_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;

                if (m_dtTable_Mutil == null)
                    txtGoodsCd_Mutil.Focus();
                else
                {
                    if (m_dtTable_Mutil.Rows.Count == 0)
                        txtGoodsCd_Mutil.Focus();
                }
            }
        }
        #endregion

        #region Refresh
        /// <summary>
        /// Rebuilds m_dtTable_Mutil from nothing. SetApiCodeSetting loads the keys, the goods
        /// search is read page by page, then the add-goods search. Finally AddSyncProdCheck joins
        /// in local mappings before the optional mapping filter is applied. The template table is
        /// created only after a positive page count, so when neither search has pages the table
        /// stays null and the grid is cleared.
        /// </summary>
        private void RefreshSheet_MutilSync()
        {
            // 고도몰5 Api 관련 정보 설정
            SetApiCodeSetting();

            // 파라메터
            string sParam_GoodsNm = string.Empty;                          // 상품명
            string sParam_GoodsNo = string.Empty;                          // 상품코드
            string sParam_GoodsCd = string.Empty;                          // 자체상품코드
            string sParam_DateType = string.Empty;                          // Date형태
            string sParam_Date1 = string.Empty;                             // 일자1
            string sParam_Date2 = string.Empty;                             // 일자2

            // 상품페이지 조회            
            int iTotalPage = 0;                                             // 상품총페이지 수
            int iPageNum = 0;                                               // 추출된페이지

            int nMinCnt = 0;                                                // For문 카운트
            int nSubCnt = 0;                                                // for문 카운트

            // 추가상품 페이지 조회
            int iTotalPage_Add = 0;                                         // 추가상품페이지

            DataTable dtTable = null;

            sParam_GoodsNm = txtGoodsNm_Mutil.Text;
            sParam_GoodsNo = txtGoodsNo_Mutil.Text;
            sParam_GoodsCd = txtGoodsCd_Mutil.Text;

            // Index 1 filters on regDt and 2 on modDt, both with the picker's two dates; index 0
            // passes empty type and dates.
            if (cmbDateType_Mutil.SelectedIndex == 0)
            {
                sParam_DateType = "";
                sParam_Date1 = "";
                sParam_Date2 = "";
            }
            else if (cmbDateType_Mutil.SelectedIndex == 1)
            {
                sParam_DateType = "regDt";
                sParam_Date1 = dtpDate_MainProd_Mutil.Text1;
                sParam_Date2 = dtpDate_MainProd_Mutil.Text2;
            }
            else if (cmbDateType_Mutil.SelectedIndex == 2)
            {
                sParam_DateType = "modDt";
                sParam_Date1 = dtpDate_MainProd_Mutil.Text1;
                sParam_Date2 = dtpDate_MainProd_Mutil.Text2;
            }

            //이전테이블제거
            if (m_dtTable_Mutil != null)
            {
                // Clearing the reference first matters, because the page loops below create a new
                // template only when the field is null.
                m_dtTable_Mutil = null;
            }


            // 1. 상품페이지 Count를 확인한다.
            iTotalPage = J3Main.BaseClasses.ModGodo5.GodoProdSearchTotal_PageCnt(m_sPartner_key, m_sApi_key, sParam_GoodsNm, sParam_GoodsNo, sParam_GoodsCd, sParam_DateType, sParam_Date1, sParam_Date2, true, 1);

            // 2-1. 상품페이지 조회
            if (iTotalPage > 0)
            {
                // m_dtTable_Mutil 선언 체크
                if (m_dtTable_Mutil == null)
                    m_dtTable_Mutil = J3Main.BaseClasses.ModGodo5.GetGodo5ProdTotalSerchEmptyTable().Copy();


                MjWpfForms.ProgressDialog objProgress = new MjWpfForms.ProgressDialog();
                objProgress.Show(Application.Current.MainWindow, "고도몰 상품 조회중..", (double)iTotalPage);

                nSubCnt = 0;
                // Pages are numbered from 1; with iTotalPage 3 the loop asks for pages 1, 2 and 3.
                // The progress bar advances once for each, even for a page that returns no rows.
                for (nMinCnt = 0; nMinCnt < iTotalPage; nMinCnt++)
                {
                    iPageNum += 1;
                    dtTable = null;
                    dtTable = J3Main.BaseClasses.ModGodo5.GodoProdSearchTotal(m_sPartner_key, m_sApi_key, sParam_GoodsNm, sParam_GoodsNo, sParam_GoodsCd, sParam_DateType, sParam_Date1, sParam_Date2, true, iPageNum);

                    if (dtTable != null && dtTable.Rows.Count > 0)
                    {
                        for (nSubCnt = 0; nSubCnt < dtTable.Rows.Count; nSubCnt++)
                        {
                            DataRow newTable = m_dtTable_Mutil.NewRow();
                            // Values are copied by position, so every API table must have the same
                            // column order as the template from GetGodo5ProdTotalSerchEmptyTable.
                            // Cloning gives the new row its own array, while the values inside are
                            // shared references.
                            newTable.ItemArray = dtTable.Rows[nSubCnt].ItemArray.Clone() as object[];
                            m_dtTable_Mutil.Rows.Add(newTable);
                            // Accepting after each add leaves every row Unchanged, so only later
                            // grid edits count as changes.
                            m_dtTable_Mutil.AcceptChanges();
                        }
                    }
                    objProgress.Increase();
                }

                objProgress.Close();
            }

            // 2-2. 추가상품 페이지 조회
            iTotalPage_Add = 0;
            // The add-goods search takes no own-code argument, so an own code typed without a
            // goods number is sent as the goods number; the goods search above has already used
            // the original values.
            if (sParam_GoodsCd != "" && sParam_GoodsNo == "")
            {
                sParam_GoodsNo = sParam_GoodsCd;
            }
            iTotalPage_Add = J3Main.BaseClasses.ModGodo5.GodoAddProdSearchTotal_PageCnt(m_sPartner_key, m_sApi_key, sParam_GoodsNm, sParam_GoodsNo, true, 1);

            if (iTotalPage_Add > 0)
            {
                if (m_dtTable_Mutil == null)
                    m_dtTable_Mutil = J3Main.BaseClasses.ModGodo5.GetGodo5ProdTotalSerchEmptyTable().Copy();

                MjWpfForms.ProgressDialog objProgress = new MjWpfForms.ProgressDialog();
                objProgress.Show(Application.Current.MainWindow, "고도몰 추가상품 조회중..", (double)iTotalPage_Add);

                // iPageNum still holds the last goods page, so it is reset before the add-goods
                // pages start at 1 again.
                iPageNum = 0;
                nSubCnt = 0;

                for (nMinCnt = 0; nMinCnt < iTotalPage_Add; nMinCnt++)
                {
                    iPageNum += 1;
                    dtTable = null;
                    dtTable = J3Main.BaseClasses.ModGodo5.GodoAddProdSearchTotal(m_sPartner_key, m_sApi_key, sParam_GoodsNm, sParam_GoodsNo, true, iPageNum);

                    if (dtTable != null && dtTable.Rows.Count > 0)
                    {
                        for (nSubCnt = 0; nSubCnt < dtTable.Rows.Count; nSubCnt++)
                        {
                            DataRow newTable = m_dtTable_Mutil.NewRow();
                            newTable.ItemArray = dtTable.Rows[nSubCnt].ItemArray.Clone() as object[];
                            m_dtTable_Mutil.Rows.Add(newTable);
                            m_dtTable_Mutil.AcceptChanges();
                        }
                    }
                    objProgress.Increase();
                }

                objProgress.Close();
            }


            // ItemSource 처리
            if (m_dtTable_Mutil != null)
            {
                // Adds six product columns and fills them from stored mappings; it must run once
                // on each newly built table, since adding a column name that already exists
                // throws.
                AddSyncProdCheck();
                
                // Index 1 keeps rows with a non-empty pcode1 (mapped) and index 2 keeps rows whose
                // pcode1 equals '' (unmapped). Matching rows are copied field by field into a
                // clone of the table. If nothing matches, m_dtTable_Mutil becomes null and the
                // grid is bound to null; index 0 keeps the full table.
                if (cmbSycnYn_Mutil.SelectedIndex > 0)
                {
                    DataTable dtMutilSync = null;
                    string sWhere = string.Empty;
                    if (cmbSycnYn_Mutil.SelectedIndex == 1)
                        sWhere = " pcode1 <> ''";
                    else if (cmbSycnYn_Mutil.SelectedIndex == 2)
                        sWhere = " pcode1 = ''";

                    DataRow[] drSyncCheck = m_dtTable_Mutil.Select(sWhere);
                    if (drSyncCheck.Length > 0)
                    {
                        dtMutilSync = m_dtTable_Mutil.Clone();
                        for (int i = 0; i < drSyncCheck.Length; i++)
                        {
                            DataRow nRow = dtMutilSync.NewRow();
                            for (int j = 0; j < m_dtTable_Mutil.Columns.Count; j++)
                            {
                                nRow[m_dtTable_Mutil.Columns[j].ColumnName] = drSyncCheck[i][m_dtTable_Mutil.Columns[j].ColumnName];
                            }
                            dtMutilSync.Rows.Add(nRow);
                        }
                    }

                    m_dtTable_Mutil = null;
                    if (dtMutilSync != null && dtMutilSync.Rows.Count > 0)
                        m_dtTable_Mutil = dtMutilSync.Copy();
                } 
                dataGrid_MutilSync.ItemsSource = m_dtTable_Mutil;
                dataGrid_MutilSync.View.Focus();
            }
            else
            {
                dataGrid_MutilSync.ItemsSource = null;
            }
        }

        /// <summary>
        /// Lists local products joined to their stored mappings for the selected key. Every
        /// condition starts with " AND" and Substring(4) strips the first, e.g. " AND a.code
        /// &lt;&gt; 1 AND b.ocode = 1" becomes " a.code &lt;&gt; 1 AND b.ocode = 1". Product code 1
        /// is always left out, and the office comes from a DB option that defaults to 1.
        /// </summary>
        private void RefreshSheet_CheckSync()
        {
            string sSQL = GetSqlSelect_CheckSync();

            // [Where절]
            string strWhere = string.Empty;
            strWhere += " AND a.code <> 1";
            strWhere += string.Format(" AND b.ocode = {0}", int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1")));

            // SelectedIndex 0 is the ALL item that FillComboBoxUtil puts on top, so only a real
            // category adds the prefix match on c.code2, e.g. "A01" gives LIKE 'A01%'.
            if (cmbProduct_C.SelectedIndex > 0)
            {
                strWhere += " AND c.code2 LIKE '" + cmbProduct_C.SelectedValue?.ToString() + "%'";
            }

            // 상품찾기
            if (fbProduct_C.Code != string.Empty && Int32.Parse(fbProduct_C.Code) > 0)
            {
                // The find box code must be empty or a whole number, because Int32.Parse reads it;
                // only a positive code narrows the result to one product.
                strWhere += string.Format(" AND a.code = {0}", fbProduct_C.Code);
            }

            // 상품검색조건 창
            if (txtFind_C.Text != string.Empty && m_FindSetupWindow_C.SelCount() > 0)
            {
                // The free text is added only when at least one search field is ticked in
                // m_FindSetupWindow_C, whose GetSQL builds the condition over the a and g aliases.
                strWhere += " AND (" + m_FindSetupWindow_C.GetSQL(txtFind_C.Text) + ")";
            }

            if (strWhere != string.Empty) sSQL += " WHERE" + strWhere.Substring(4);
            sSQL += " ORDER BY a.code, g.autoyn, g.g5_pmcode, g.g5_pdcode";

            // 조회
            if (m_dtTable_Check != null) m_dtTable_Check.Dispose();
            m_dtTable_Check = GVar.Db.GetDataTable(sSQL);
            // rownum is the primary key, so DelCheckSyncProd can remove deleted rows by number
            // without reloading.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Check, new string[] { "rownum" });
            dataGrid_CheckSync.ItemsSource = m_dtTable_Check;
        }

        /// <summary>
        /// SQL 조회문 (상품매핑확인)
        /// </summary>
        /// <returns></returns>
        private string GetSqlSelect_CheckSync()
        {
            string strRtn = string.Empty;
            strRtn = "SELECT";

            // @RNUM numbers the rows in output order. The derived table r joined at the end sets
            // it to 0 within the same statement, so each run starts at 1.
            strRtn += " @RNUM:= @RNUM + 1 as rownum,";

            strRtn += " a.code, a.code1, a.code2, IFNULL(a.`godo5_code`, '') AS `godo5_code`,";
            strRtn += " a.name AS pname, a.norm, c.name AS pclassnm1,";
            strRtn += " e.name AS prod_cate_name2, f.name AS prod_cate_name3, h.name AS taxnm, b.buyprice,";
            strRtn += " b.saleprice, b.baseprice, a.tax_yn AS p_tax_yn,";
            strRtn += " g.g5_kcode, g.g5_pmcode, g.g5_pdcode, g.g5_pname,";
            strRtn += " g.g5_opname, g.g5_goodsPrice,";
            strRtn += " g.g5_fixedPrice, g.g5_costPrice,";
            strRtn += " g.g5_optionPrice, g.g5_tax_yn, g.data_created, g.autoyn";

            strRtn += " FROM product_m AS a";
            strRtn += " INNER JOIN product_d AS b ON a.code = b.pcode";
            strRtn += " INNER JOIN product_category AS c ON a.prod_cate_code = c.code";
            strRtn += " INNER JOIN product_category2 AS e ON a.prod_cate_code2 = e.code";
            strRtn += " INNER JOIN product_category3 AS f ON a.prod_cate_code3 = f.code";
            strRtn += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS h ON a.tax_yn = h.code AND h.cate_code = 4" + GMod.GetTransWhr("h");

            // A null key still yields valid SQL by joining on key -1. Because the join is INNER,
            // only products with a mapping under the key appear.
            if (cmbGodo5_Key.SelectedValue == null)
            {
                strRtn += " INNER JOIN godo5_prod AS g ON g.pcode = a.code AND g.g5_kcode = -1";
            }
            else
            {
                strRtn += " INNER JOIN godo5_prod AS g ON g.pcode = a.code AND g.g5_kcode = " + cmbGodo5_Key.SelectedValue.ToString();
            }
            strRtn += " ,(select @RNUM:= 0) AS r";

            return strRtn;
        }
        #endregion

        #region AddSyncProdCheck (그리드)
        /// <summary>
        /// Appends the local product columns pcode, pcode1, pcode2, pname, pnorm and syncstate to
        /// m_dtTable_Mutil. pcode1 defaults to empty text, which is how the mapping filter
        /// recognises an unmapped row. Each stored mapping in m_dtTable_Sync is then matched by
        /// goodsNo and sno. Only a single match is filled in, so rows with zero or several matches
        /// stay unmapped.
        /// </summary>
        private void AddSyncProdCheck()
        {
            DataColumn colAddProdCheck;
            colAddProdCheck = new DataColumn("pcode1", System.Type.GetType("System.String"));
            colAddProdCheck.DefaultValue = string.Empty;
            m_dtTable_Mutil.Columns.Add(colAddProdCheck);

            colAddProdCheck = new DataColumn("pcode2", System.Type.GetType("System.String"));
            m_dtTable_Mutil.Columns.Add(colAddProdCheck);

            colAddProdCheck = new DataColumn("pname", System.Type.GetType("System.String"));
            m_dtTable_Mutil.Columns.Add(colAddProdCheck);

            colAddProdCheck = new DataColumn("pnorm", System.Type.GetType("System.String"));
            m_dtTable_Mutil.Columns.Add(colAddProdCheck);

            colAddProdCheck = new DataColumn("syncstate", System.Type.GetType("System.String"));
            m_dtTable_Mutil.Columns.Add(colAddProdCheck);

            colAddProdCheck = new DataColumn("pcode", System.Type.GetType("System.Int32"));
            m_dtTable_Mutil.Columns.Add(colAddProdCheck);

            // m_dtTable_Sync에 Sync한 정보를 추가한다.
            SetSyncProdTable();
            if (m_dtTable_Sync != null && m_dtTable_Sync.Rows.Count > 0)
            {
                for (int i = 0; i < m_dtTable_Sync.Rows.Count; i++)
                {
                    DataRow rowSync = m_dtTable_Sync.Rows[i];
                    DataRow[] rowMutil = m_dtTable_Mutil.Select(" goodsNo = '" + rowSync["g5_pmcode"].ToString() + "'" + " AND sno  = '" + rowSync["g5_pdcode"].ToString() + "'");
                    if (rowMutil.Length == 1)
                    {
                        rowMutil[0]["pcode"] = rowSync["pcode"];
                        rowMutil[0]["pcode1"] = rowSync["pcode1"];
                        rowMutil[0]["pcode2"] = rowSync["pcode2"];
                        rowMutil[0]["pname"] = rowSync["pname"];
                        rowMutil[0]["pnorm"] = rowSync["pnorm"];
                        // autoyn 0 marks an automatic mapping and any other number a manual one;
                        // int.Parse throws when autoyn is DBNull.
                        if (int.Parse(rowSync["autoyn"].ToString()) == 0)
                        {
                            rowMutil[0]["syncstate"] = "자동";
                        }
                        else
                        {
                            rowMutil[0]["syncstate"] = "수동";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads every mapping stored under the selected key into m_dtTable_Sync, together with the
        /// product's codes, name and norm; AddSyncProdCheck reads it right after.
        /// </summary>
        private void SetSyncProdTable()
        {
            string sSql = string.Empty;

            m_dtTable_Sync = null;
            
            sSql = "SELECT";
            sSql += " m.code AS pcode,";
            sSql += " m.code1 AS pcode1,";
            sSql += " m.code2 AS pcode2, ";
            sSql += " m.name AS pname,";
            sSql += " m.norm AS pnorm,";
            sSql += " d.g5_pmcode, d.g5_pdcode, d.autoyn";
            sSql += " FROM product_m AS m";
            sSql += " INNER JOIN godo5_prod AS d ON m.code = d.pcode";
            sSql += " WHERE";
            sSql += " d.g5_kcode = " + cmbGodo5_Key.SelectedValue?.ToString();

             m_dtTable_Sync = GVar.Db.GetDataTable(sSql);
        }
        #endregion
    }
}
