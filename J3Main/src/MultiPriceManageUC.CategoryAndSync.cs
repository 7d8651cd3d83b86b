/*
 * Event handlers for a multi-price grid screen. Checkbox and combo changes are saved either to the
 * form settings in m_cfgForm or to GVar.ConfigDB, and several of them re-run the query by clicking
 * btnQuery. An agency license mode locks price and code columns. Buy-price edits are checked
 * against user permission. A shop product table is read from GVar.Db_Brinelix and matched in
 * memory against the selected grid rows by product code, with a progress dialog.
 */
#region USING

using System;
using System.Data;
using System.Runtime.Caching;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Windows.Xps.Packaging;

using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Printing;
using DevExpress.Utils;
using DevExpress.Data;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Docking;


using FluentFTP;
using MjLib;
using MjLib.Email;
using MjLib.DB;

using MjWpfControls;
using MjWpfForms;
using J3Main.Modules;

#endregion


namespace J3Main
{
    public partial class MultiPriceManageUC : MdiChildCommon
    {
        /// <summary>
        /// Locks six columns against editing and gives each the cell style of code1, so they all
        /// look alike.
        /// </summary>
        private void WelrarioModeChange()
        {
            // Without the agency license flag the method returns here and leaves every column as
            // it was.
            if (!GVar.License.bWelrarioAgencyYn) { return; }

            code2.AllowEditing = DefaultBoolean.False;
            buyprice.AllowEditing = DefaultBoolean.False;
            saleprice.AllowEditing = DefaultBoolean.False;
            baseprice.AllowEditing = DefaultBoolean.False;
            pce_bcode1.AllowEditing = DefaultBoolean.False;
            maker_code_name.AllowEditing = DefaultBoolean.False;

            dataGrid1.Columns["code2"].CellStyle = dataGrid1.Columns["code1"].CellStyle;
            dataGrid1.Columns["buyprice"].CellStyle = dataGrid1.Columns["code1"].CellStyle;
            dataGrid1.Columns["saleprice"].CellStyle = dataGrid1.Columns["code1"].CellStyle;
            dataGrid1.Columns["baseprice"].CellStyle = dataGrid1.Columns["code1"].CellStyle;
            dataGrid1.Columns["pce_bcode1"].CellStyle = dataGrid1.Columns["code1"].CellStyle;
            dataGrid1.Columns["maker_code_name"].CellStyle = dataGrid1.Columns["code1"].CellStyle;
        }

        private void cmbProdCateGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means there was no earlier selection, as on the first bind.
            // Returning here keeps loading the combo from starting a query.
            if (e.RemovedItems.Count == 0) return;

            if (cmbProdCateGroup1.Items.Count == 0) { return; }

            if (cmbProdCateGroup1.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbProdCateGroup1", cmbProdCateGroup1.SelectedValue.ToString());
            }
            else
            {
                // With no selected value, the stored value is written back, or "-1" if none is
                // stored, so the saved setting stays the same.
                m_cfgForm.SetValue("cmbProdCateGroup1", m_cfgForm.GetValue("cmbProdCateGroup1", "-1"));
            }

            // Runs the query again with the newly saved category filter.
            ControlsUtil.PerformClick(btnQuery);
        }
        private void cmbProdCateGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same guard as group 1: a selection with nothing removed does not save or query.
            if (e.RemovedItems.Count == 0) return;

            if (cmbProdCateGroup2.Items.Count == 0) { return; }

            if (cmbProdCateGroup2.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbProdCateGroup2", cmbProdCateGroup2.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbProdCateGroup2", m_cfgForm.GetValue("cmbProdCateGroup2", "-1"));
            }

            ControlsUtil.PerformClick(btnQuery);
        }
        private void chkAllOffice_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so ToString stores "True", "False", or an empty string
            // when indeterminate.
            m_cfgForm.SetValue("chkAllOffice", chkAllOffice.IsChecked.ToString());
        }
        private void chkMSelectTypePos_Click(object sender, RoutedEventArgs e)
        {
            // The persisted "1"/"0" setting and the in-memory g_iMPriceSelectionOnPos flag are
            // both set, so the change takes effect without reloading ConfigDB.
            GVar.ConfigDB.SetValue("다중단가선택창POS", chkMSelectTypePos.IsChecked == true ? "1" : "0");
            if (chkMSelectTypePos.IsChecked == false) { GVar.ConfigDB.g_iMPriceSelectionOnPos = 0; }
            else { GVar.ConfigDB.g_iMPriceSelectionOnPos = 1; }
        }

        private void chkCate_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkCate", chkCate.IsChecked.ToString());
        }
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            ((MainWindow)Application.Current.MainWindow).MdiChildShow(new MultiPriceImportUC());
        }

        /// <summary>
        /// A user without buy-price edit rights sees a message. The grid's
        /// isCellValueChangedNotEvent flag is set and the editor is hidden. e.IsValid is not
        /// changed here.
        /// </summary>
        private void buyprice_Validate(object sender, GridCellValidationEventArgs e)
        {
            if (!GVar.Auth.IsEditBuyPrice)
            {
                MessageBox.Show("매입가 수정권한이 없습니다.");
                dataGrid1.isCellValueChangedNotEvent = true;
                dataGrid1.View.HideEditor();
            }
        }

        private void btnBrinelixMultiSync_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Returns false with a message when no search has filled m_dtTable or when no grid row is
        /// selected.
        /// </summary>
        private bool BrinelixMultiSyncValid()
        {
            if (m_dtTable == null)
            {
                System.Windows.MessageBox.Show("검색된 상품자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }
            if (dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("선택된 상품자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the whole Product table once. Each selected row is then matched against it in
        /// memory, not with one query per row.
        /// </summary>
        private void BrinelixMultiSyncMain()
        {
            string sSql = string.Empty;
            DataTable dtShopProdTable = null;
            double nRowCnt = 0;

            sSql = "SELECT";
            sSql += " a.id, a.productStatus, a.productCategory, a.stock,";
            sSql += " a.price, a.discountPrice, a.`name`, a.thumbnail,";
            sSql += " a.isShown, a.mjCode";
            sSql += " FROM Product AS a";

            dtShopProdTable = GVar.Db_Brinelix.GetDataTable(sSql, true, false);

            // A null table means the fetch failed; the method returns before any progress dialog
            // opens.
            if (dtShopProdTable == null)
            {
                System.Windows.MessageBox.Show("쇼핑몰 상품정보를 가져오는데 실패하였습니다.", "확인");
                return;
            }

            nRowCnt = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            int dbSyncCount = 0;

            ProgressDialog pd = new ProgressDialog();
            // The dialog's maximum is the selected row count, and each row processed advances it
            // by one.
            pd.Show(Owner, "동기화처리중...", nRowCnt);

            if (this.dataGrid1.SelectedItems.Count > 0)
            {
                // Each selected item is a DataRowView, so the grid is bound to a DataView and
                // v.Row is the source row.
                foreach (DataRowView v in this.dataGrid1.SelectedItems)
                {
                    System.Data.DataRow nRow = v.Row;
                    if (BrinelixMutilSyncSub(nRow, dtShopProdTable))
                    {
                        dbSyncCount++;
                    }
                    pd.Increase();
                }
            }
            pd.Close();
        }

        /// <summary>
        /// Looks up the row's "code" value in the shop table's mjCode column. When several rows
        /// match, the first one is used.
        /// </summary>
        private bool BrinelixMutilSyncSub(DataRow _nRow, DataTable _dtShopProdTable)
        {
            bool result = false;
            bool isShop = false;
            string _JSessionId = string.Empty;
            // An empty shop table skips the lookup, so isShop stays false.
            if (_dtShopProdTable.Rows.Count > 0)
            {
                // Single quotes are doubled for the DataTable.Select filter, so a code like A'B
                // becomes mjCode = 'A''B'.
                DataRow[] _drTemp = _dtShopProdTable.Select(" mjCode = '" + _nRow["code"].ToString().Replace("'", "''") + "'");
                if (_drTemp.Length > 0)
                {
                    DataRow _drRow = _drTemp[0];

                    isShop = true;
                }
            }
            if (!isShop)
            {
                if (!result)
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Saves the checkbox state, then shows or hides each data_updated/data_updater column
        /// pair.
        /// </summary>
        private void chkHidedataupdater_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkHidedataupdater", chkHidedataupdater.IsChecked.ToString());

            // If data_updated1 is missing, the per-price columns have not been built, and the loop
            // below would hit null columns.
            if ((dataGrid1.Columns.GetColumnByFieldName("data_updated1") == null)) { return; }

            // cmbMultiNumber sets how many price sets exist; for example, 3 toggles data_updated1
            // to 3 and data_updater1 to 3.
            int nCnt = int.Parse(cmbMultiNumber.SelectedValue.ToString());

            for (int i = 1; i <= nCnt; i++)
            {
                if (chkHidedataupdater.IsChecked == true)
                {
                    dataGrid1.Columns.GetColumnByFieldName("data_updated" + i).Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("data_updater" + i).Visible = false;
                }
                else
                {
                    dataGrid1.Columns.GetColumnByFieldName("data_updated" + i).Visible = true;
                    dataGrid1.Columns.GetColumnByFieldName("data_updater" + i).Visible = true;
                }
            }
        }
        private void chkMSelectTypePosBaseCust_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern as the POS setting: the stored value and the
            // g_iMPriceSelectionOnPosBaseCust field are set together.
            GVar.ConfigDB.SetValue("다중단가선택창POS기본고객", chkMSelectTypePosBaseCust.IsChecked == true ? "1" : "0");
            if (chkMSelectTypePosBaseCust.IsChecked == false) { GVar.ConfigDB.g_iMPriceSelectionOnPosBaseCust = 0; }
            else { GVar.ConfigDB.g_iMPriceSelectionOnPosBaseCust = 1; }
        }
        private void chkEOrdHidden_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkEOrdHidden", chkEOrdHidden.IsChecked.ToString());

            // Raising ClickEvent on btnQuery re-runs the query, so the hidden-state change shows
            // at once.
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }
    }
}
