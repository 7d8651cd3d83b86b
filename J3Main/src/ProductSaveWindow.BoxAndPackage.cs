/*
 * Runs the product window's buttons for maker and package-type lookups, the caution label, the
 * pack-quantity help and the box/Boru dialog, and saves the Boru and box tables. btnBox_Click
 * hands the window's Boru, box and load-place tables plus their before-snapshots to
 * ProductBoxSaveWindow, then stores copies of what it returns. On save, SaveBoru and SaveBox each
 * set m_BoxMode and call ChangeTableBox. They then read row 0 of m_dtTable_SaveBox to choose
 * insert or update, and compare the before-snapshot with the current table to write change-log
 * rows. m_dbObject's log table is shared state that each save clears after use.
 */
using DevExpress.Xpf.Grid;
using FluentFTP;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using Newtonsoft.Json;
using System.Data;
using System.IO.Ports;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Printing;
using System.Speech.Synthesis;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Security.Cryptography.X509Certificates;
using System.Dynamic;

namespace J3Main
{
    /// <summary>
    /// ProductSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductSaveWindow : Window
    {
        /// <summary>
        /// Opens the maker manager as a modal child. On OK it refills cmbMaker, passing the current
        /// selection so it is kept. A nonzero Code_Result then overrides that selection, so a
        /// result of 0 leaves the previous choice in place.
        /// </summary>
        private void btnMaker_Click(object sender, RoutedEventArgs e)
        {
            ProductMakerManageWindow form = new ProductMakerManageWindow(ProductMakerOrUnit.MAKER_MANGE, false);
            form.Owner = this;
            if (form.ShowDialog() == true)
            {
                FillComboBoxUtil.Fill(cmbMaker, ProductMakerTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, cmbMaker.SelectedValue);
                if (form.Code_Result != 0)
                {
                    cmbMaker.SelectedValue = form.Code_Result;
                }
            }
        }

        /// <summary>
        /// Same flow as btnMaker_Click, for package types: refill on OK, keep the old selection,
        /// and select Code_Result only when it is nonzero.
        /// </summary>
        private void btnPackageType_Click(object sender, RoutedEventArgs e)
        {
            ProductPackageTypeManageWindow form = new ProductPackageTypeManageWindow(false);
            form.Owner = this;
            if (form.ShowDialog() == true)
            {
                FillComboBoxUtil.Fill(cmbPackageType, ProductPackageTypeTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, cmbPackageType.SelectedValue);
                if (form.Code_Result != 0)
                {
                    cmbPackageType.SelectedValue = form.Code_Result;
                }
            }
        }

        #region 노말그룹 클릭 문구
        /// <summary>
        /// Acts only in EDIT mode; in other modes the label's visibility is left as it was. Hidden
        /// still reserves the label's layout space, unlike Collapsed.
        /// </summary>
        private void CautionView()
        {
            if (m_saveMode == SaveMode.EDIT)
            {
                if (chkAllOffice.IsChecked == true)
                {
                    labCaution.Visibility = Visibility.Visible;
                }
                else
                {
                    labCaution.Visibility = Visibility.Hidden;
                }
            }
        }
        #endregion
        private void btnPackqty_Click(object sender, RoutedEventArgs e)
        {
            // Joins four resource strings with blank lines between them into one information box.
            MsgBox.ShowInformation(J3Main.Properties.Resources.Str05957 + "\n\n" +
                J3Main.Properties.Resources.Str05956 + "\n\n" + J3Main.Properties.Resources.Str05958 + "\n\n" + J3Main.Properties.Resources.Str05955, GMod.GetApplicationProductName());
        }
        #region [2015.02.04 추가] 형식저장기능 추가
        private void btnBox_Click(object sender, RoutedEventArgs e)
        {
            // 2021-09-27 노말그룹 사용 체크시 예외처리
            #region 노말그룹예외처리
            if (GVar.ConfigDB.AddonNormGroupManage)
            {
                // When the norm-group add-on is on and a new product is being added with
                // chkUseNormGroupAdd checked, a message is shown and the dialog never opens.
                if (m_saveMode == SaveMode.ADDNEW)
                {
                    if (chkUseNormGroupAdd.IsChecked == true)
                    {
                        MsgBox.ShowInformation(J3Main.Properties.Resources.Str14129, GMod.GetApplicationProductName());
                        return;
                    }
                }
            }
            #endregion

            ProductBoxSaveWindow form = new ProductBoxSaveWindow();
            // The dialog is owned by this window's owner, not by this window itself.
            form.Owner = this.Owner;
            form.Code = Code;
            // A price box that is empty or holds non-numeric text is passed to the dialog as 0.
            double dBuyPrice, dSalePrice;
            double.TryParse(txtBuyprice.Text, out dBuyPrice);
            double.TryParse(txtSaleprice.Text, out dSalePrice);
            form.m_dBuyPrice = dBuyPrice;
            form.m_dSalePrice = dSalePrice;
            // These assignments hand over the same table objects. The results are read back with
            // Copy() when the dialog closes with OK.
            form.m_dtTable_ProductBoru = m_dtTable_Boru;
            form.m_dtTable_ProductBox = m_dtTable_Box;
            //2015.07.23 일반제품 마감사항을 상품,제품에도 넘겨줌
            form.m_dtTable_Product_Loadplace = this.m_dtTable_Product_Loadplace;
            form.m_dtTable_Product_Loadplace_Bowl = this.m_dtTable_Boru_LoadPlace;
            form.m_dtTable_Product_Loadplace_Box = this.m_dtTable_Box_LoadPlace;

            // The before-snapshots travel with the tables so the dialog can return updated ones,
            // which SaveBoru and SaveBox later compare for the change log.
            form.dtBeforeBoru = dtBeforeBoru;
            form.dtBeforeBox = dtBeforeBox;
            // In COPY mode the dialog also receives the product being copied as CopyCode.
            if (this.m_saveMode == SaveMode.COPY)
            {
                form.m_saveMode = SaveMode.COPY;
                form.CopyCode = this.Code;
            }
            if (form.ShowDialog() == true)
            {
                // An unchecked save box sets the matching table to null, which makes the later
                // save method return early without writing.
                if (form.chkSaveBoruYn.IsChecked == true)
                {
                    m_dtTable_Boru = form.m_dtTable_ProductBoru.Copy();
                    // Load-place tables are replaced only when the dialog reports m_bLoadTouch;
                    // otherwise the window's earlier load-place tables stay.
                    if (form.m_bLoadTouch)
                        m_dtTable_Boru_LoadPlace = form.m_dtTable_Product_Loadplace_Bowl.Copy();
                    dtBeforeBoru = form.dtBeforeBoru;
                }
                else
                {
                    m_dtTable_Boru = null;
                    dtBeforeBox = null;
                }
                if (form.chkSaveBoxYn.IsChecked == true)
                {
                    m_dtTable_Box = form.m_dtTable_ProductBox.Copy();
                    if (form.m_bLoadTouch)
                        m_dtTable_Box_LoadPlace = form.m_dtTable_Product_Loadplace_Box.Copy();
                    dtBeforeBox = form.dtBeforeBox;
                }
                else
                {
                    m_dtTable_Box = null;
                    dtBeforeBox = null;
                }
            }
        }

        /// <summary>
        /// Returns true for nothing-to-do cases: COPY mode, norm-group add, or a null or empty Boru
        /// table. It returns false only when ChangeTableBox, DbInsert_Box or DbUpdate_Box fails.
        /// </summary>
        private bool SaveBoru()
        {
            if (this.m_saveMode == SaveMode.COPY)
                return true;
            // 2021-09-30 노말그룹 사용 체크시 예외처리
            #region 노말그룹 예외처리
            if (GVar.ConfigDB.AddonNormGroupManage)
            {
                if (m_saveMode == SaveMode.ADDNEW)
                {
                    if (chkUseNormGroupAdd.IsChecked == true)
                    {
                        return true;
                    }
                }
            }
            #endregion

            // m_BoxMode is set before the empty check, so it reads BORU after this call even when
            // nothing is saved.
            m_BoxMode = BoxMode.BORU;

            if (m_dtTable_Boru == null || m_dtTable_Boru.Rows.Count == 0)
                return true;

            #region 추가 2015.03.10
            System.Data.DataTable dtBefore = this.dtBeforeBoru;
            // ChangeTableBox runs first, and m_dtTable_SaveBox is then read. AcceptChanges marks
            // its rows unchanged before row 0 is used as the master row.
            if (ChangeTableBox(this.m_dtTable_Boru) == false)
                return false;
            m_dtTable_SaveBox.AcceptChanges();
            DataRow dr_m = m_dtTable_SaveBox.Rows[0];
            string strBowlBox = "Bowl";
            System.Data.DataTable dtAfter = m_dtTable_Boru;
            // An empty code means the Boru row is new. For example, "" leads to ADDNEW and
            // DbInsert_Box, while "57" leads to EDIT, DbUpdate_Box and the log comparison.
            if (dr_m["code"].ToString() == "")
            {
                this.m_saveMode_Boru = SaveMode.ADDNEW;

                if (DbInsert_Box() == false) return false;
                // Load-place rows are written, tagged "Bowl", only when a Boru load-place table is
                // held.
                if (m_dtTable_Boru_LoadPlace != null)
                    DbSaveLoad(strBowlBox);
            }
            else
            {
                this.m_saveMode_Boru = SaveMode.EDIT;
                if (DbUpdate_Box() == false) return false;
                if (m_dtTable_Boru_LoadPlace != null)
                    DbSaveLoad(strBowlBox);
                // Comparison needs rows in both snapshots. int.Parse throws a FormatException if
                // code or ocode is not an integer string.
                if (dtBefore != null && dtBefore.Rows.Count > 0 && dtAfter != null && dtAfter.Rows.Count > 0)
                {
                    m_dbObject.GetProductLogTable = ProductTable.CompareBeforeAfter(dtBefore, dtAfter, int.Parse(dr_m["code"].ToString()), int.Parse(dr_m["ocode"].ToString()), false, "", 0);
                    ProductTable.window_name = window_name;
                }
                // Each log row is routed by its "name" field. The six price and charge fields go
                // to product_d, for example "saleprice". Any other name goes to product_m, and so
                // does a non-string value, since "as string" turns it into null.
                if (m_dbObject.GetProductLogTable != null && m_dbObject.GetProductLogTable.Rows.Count > 0)
                {
                    for (int i = 0; i < m_dbObject.GetProductLogTable.Rows.Count; i++)
                    {
                        var tblName = string.Empty;
                        switch (m_dbObject.GetProductLogTable.Rows[i]["name"] as string)
                        {
                            case "buyprice":
                            case "saleprice":
                            case "baseprice":
                            case "sale_charge_code":
                            case "pointrate":
                            case "cust_buy_code_d":
                                tblName = "product_d";
                                break;
                            default:
                                tblName = "product_m";
                                break;
                        }

                        ProductTable.WriteUpdatedLog(m_dbObject.GetProductLogTable.Rows[i], tblName, ProductTable.window_name, ProductTable.remarks, true);
                    }
                }
                // Clearing the shared log table keeps a later SaveBox from rewriting these rows
                // when its own comparison is skipped.
                m_dbObject.GetBeforeTable = null;
                m_dbObject.GetAfterTable = null;
                m_dbObject.GetProductLogTable = null;
            }
            #endregion
            return true;
        }

        /// <summary>
        /// Mirrors SaveBoru for the box table, using BoxMode.BOX, the "Box" load-place tag,
        /// m_saveMode_Box and dtBeforeBox.
        /// </summary>
        private bool SaveBox()
        {
            if (this.m_saveMode == SaveMode.COPY)
                return true;

            // 2021-09-30 노말그룹 사용 체크시 예외처리
            #region 노말그룹 예외처리
            if (GVar.ConfigDB.AddonNormGroupManage)
            {
                if (m_saveMode == SaveMode.ADDNEW)
                {
                    if (chkUseNormGroupAdd.IsChecked == true)
                    {
                        return true;
                    }
                }
            }
            #endregion

            m_BoxMode = BoxMode.BOX;
            // m_dtTable_Box_tmp takes the box table before the empty check, so it is set even when
            // the table is null or has no rows.
            m_dtTable_Box_tmp = m_dtTable_Box;

            if (m_dtTable_Box == null || m_dtTable_Box.Rows.Count == 0)
                return true;

            #region 추가 2015.03.10
            System.Data.DataTable dtBefore = this.dtBeforeBox;
            if (ChangeTableBox(this.m_dtTable_Box) == false)
                return false;
            m_dtTable_SaveBox.AcceptChanges();
            DataRow dr_m = m_dtTable_SaveBox.Rows[0];
            string strBowlBox = "Box";
            System.Data.DataTable dtAfter = m_dtTable_Box;
            // An empty code inserts a new box row, while an existing code updates it and may
            // produce change-log rows.
            if (dr_m["code"].ToString() == "")
            {
                this.m_saveMode_Box = SaveMode.ADDNEW;

                if (DbInsert_Box() == false) return false;
                // Box load-place rows are written only when m_dtTable_Box_LoadPlace is not null.
                if (m_dtTable_Box_LoadPlace != null)
                    DbSaveLoad(strBowlBox);
            }
            else
            {
                this.m_saveMode_Box = SaveMode.EDIT;
                if (DbUpdate_Box() == false) return false;
                if (m_dtTable_Box_LoadPlace != null)
                    DbSaveLoad(strBowlBox);
                // Both snapshots must hold rows before the comparison runs. Otherwise any log
                // table still set on m_dbObject is what the loop below writes.
                if (dtBefore != null && dtBefore.Rows.Count > 0 && dtAfter != null && dtAfter.Rows.Count > 0)
                {
                    m_dbObject.GetProductLogTable = ProductTable.CompareBeforeAfter(dtBefore, dtAfter, int.Parse(dr_m["code"].ToString()), int.Parse(dr_m["ocode"].ToString()), false, "", 0);
                }
                // The same product_d and product_m routing as in SaveBoru applies to each change
                // row.
                if (m_dbObject.GetProductLogTable != null && m_dbObject.GetProductLogTable.Rows.Count > 0)
                {
                    for (int i = 0; i < m_dbObject.GetProductLogTable.Rows.Count; i++)
                    {
                        var tblName = string.Empty;
                        switch (m_dbObject.GetProductLogTable.Rows[i]["name"] as string)
                        {
                            case "buyprice":
                            case "saleprice":
                            case "baseprice":
                            case "sale_charge_code":
                            case "pointrate":
                            case "cust_buy_code_d":
                                tblName = "product_d";
                                break;
                            default:
                                tblName = "product_m";
                                break;
                        }

                        ProductTable.WriteUpdatedLog(m_dbObject.GetProductLogTable.Rows[i], tblName, ProductTable.window_name, ProductTable.remarks, true);
                    }
                }
                // Resets the shared before, after and log tables so the next save starts from
                // none.
                m_dbObject.GetBeforeTable = null;
                m_dbObject.GetAfterTable = null;
                m_dbObject.GetProductLogTable = null;
            }
            #endregion
            return true;
        }
        #endregion
    }
}
