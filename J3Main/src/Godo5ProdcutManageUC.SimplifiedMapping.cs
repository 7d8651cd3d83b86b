/*
 * Copies an existing mapping to unmapped rows of the multi tab. The user names a mall goods number
 * that already has godo5_prod rows. Each selected unmapped row whose optionValue1 equals a stored
 * g5_opname then receives that mapping's local product. MutilSyncSimpleInit checks the selection,
 * and MutilSyncSimpleProc asks for the goods number and walks the rows. MutilSyncSimpleProc_Det
 * inserts each mapping, and MutilSyncSimpleProdAfter fills the grid row from product_m.
 */
using System;
using System.Data;
using MjLib;
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpf.Docking;

namespace J3Main
{
    public partial class Godo5ProdcutManageUC : MdiChildCommon
    {
        #region btnMutilSyncSimple (매핑 간소화 처리)
        private void btnMutilSyncSimple_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, J3Main.DbObject.AuthorityType.INPUT, false, true, true))
                return;

            // Stops, with a message already shown, when nothing is selected or every selected row
            // is already mapped.
            if (!MutilSyncSimpleInit())
                return;

            if (MsgBox.ShowYesNo("정말 선택한 상품의 매핑간소화를 실행 하시겠습니까?\n\n간소화 대상 상품의 규격과 동일할 경우 \n해당 매핑정보를 그대로 복사하는 기능입니다.\n\n※ 선택한 상품 중 이미 매핑된 상품은 건너뜁니다.", "매핑간소화처리", false) == MessageBoxResult.No)
            {
                return;
            }
            MutilSyncSimpleProc();
        }

        /// <summary>
        /// Returns true only when the table exists and has rows, some rows are selected, and at
        /// least one selected row has an empty pcode; the scan stops at the first such row.
        /// </summary>
        private bool MutilSyncSimpleInit()
        {
            bool bReturn = false;

            if (m_dtTable_Mutil == null)
            {
                System.Windows.MessageBox.Show("매핑처리할 상품을 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }

            if (m_dtTable_Mutil.Rows.Count == 0)
            {
                System.Windows.MessageBox.Show("매핑처리할 상품을 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }

            if (dataGrid_MutilSync.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("매핑처리할 상품을 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }

            foreach (System.Data.DataRowView rows in dataGrid_MutilSync.SelectedItems)
            {
                if (rows.Row["pcode"].ToString() == "")
                {
                    bReturn = true;
                    break;
                }
            }

            if (bReturn == false)
            {
                System.Windows.MessageBox.Show("선택한 상품중 매핑이 되지 않은 상품이 없습니다.\n확인후 다시 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Asks for a goods number until it has stored mappings. iValidateChecker 0 is an empty
        /// entry, 1 a number with no godo5_prod rows for the selected key, and 2 a match that ends
        /// the loop. A No on either retry question returns without mapping. The matching mappings
        /// stay in dtCount and serve as the option lookup below.
        /// </summary>
        private void MutilSyncSimpleProc()
        {
            int iRetCnt = 0;
            string sInputId = string.Empty;

            string sSql = string.Empty;
            DataTable dtCount = null;
            int iValidateChecker = 0;
            while (true)
            {
                iValidateChecker = 0;
                sInputId = MjWpfForms.InputBox.Show(Owner, "대상이 되는 고도몰 상품 코드를 입력하세요.", "", "상품선택");
                if (string.IsNullOrEmpty(sInputId))
                {
                    iValidateChecker = 0;
                }
                else
                {
                    iValidateChecker = 1;
                    dtCount = null;
                    sSql = "SELECT * FROM godo5_prod AS a";
                    sSql += " WHERE";
                    sSql += " a.g5_kcode = " + cmbGodo5_Key.SelectedValue.ToString();
                    sSql += " AND a.g5_pmcode = '" + EscapeSql(sInputId) + "'";
                    dtCount = GVar.Db.GetDataTable(sSql);
                    if (dtCount != null && dtCount.Rows.Count > 0)
                    {
                        iValidateChecker = 2;
                    }
                }

                if (iValidateChecker == 2)
                {
                    break;
                }
                else if (iValidateChecker == 0)
                {
                    if (MsgBox.ShowYesNo("[상품코드]를 입력하지 않았습니다.\n다시 입력하시겠습니까? ", "매핑삭제처리", false) == MessageBoxResult.Yes)
                        continue;
                    return;
                }
                else if (iValidateChecker == 1)
                {
                    if (MsgBox.ShowYesNo("해당 [상품코드]로는 매핑된 된 정보가 없습니다.\n다시 입력하시겠습니까? ", "매핑삭제처리", false) == MessageBoxResult.Yes)
                        continue;
                    return;
                }
                break;
            }

            double iRetCnt_dgd = double.Parse(dataGrid_MutilSync.SelectedItems.Count.ToString());

            MjWpfForms.ProgressDialog objProgress = new MjWpfForms.ProgressDialog();
            objProgress.Show(this.Owner, "고도몰5 상품 매핑중...", (double)iRetCnt_dgd);

            foreach (System.Data.DataRowView rows in dataGrid_MutilSync.SelectedItems)
            {
                System.Data.DataRow nRow = rows.Row;
                
                // Already mapped rows are skipped, as the prompt states. A row is mapped when its
                // optionValue1 equals a stored g5_opname. With several equal options the first
                // stored row decides, e.g. two stored "Red" options with products 10 and 12 both
                // lead to product 10.
                if (nRow["pcode"].ToString() == "")
                {
                    // Single quotes are doubled so the option text fits the quoted
                    // DataTable.Select literal.
                    DataRow[] drSel = dtCount.Select(" g5_opname = '" + nRow["optionValue1"].ToString().Replace("'", "''") + "'");

                    if(drSel.Length > 0)
                    {
                        if(MutilSyncSimpleProc_Det(nRow, drSel[0]["pcode"].ToString()))
                        {
                            iRetCnt += 1;
                            // The grid row is filled only after the insert succeeded, and iRetCnt
                            // counts these rows for the closing message.
                            MutilSyncSimpleProdAfter(nRow, drSel[0]["pcode"].ToString());
                        }
                    }
                }
                objProgress.Increase();
            }
            objProgress.Close();

            System.Windows.MessageBox.Show(iRetCnt.ToString()+"건 의 상품이 매핑되었습니다.", "확인");
        }

        /// <summary>
        /// Inserts a manual mapping (autoyn 1) of the row's goods data to sPcode. Here autoyn sits
        /// before the audit columns, and the VALUES below follow this list. Only a negative result
        /// from ExecuteNonQuerySilent counts as failure.
        /// </summary>
        private bool MutilSyncSimpleProc_Det(DataRow _nRow, string sPcode)
        {
            string sSql = string.Empty;

            // godo5_prod 저장
            sSql = string.Format("INSERT INTO  {0} (g5_kcode, pcode, g5_pmcode, g5_pdcode, g5_pname, g5_opname, g5_goodsPrice," + 
                                  "g5_fixedPrice, g5_costPrice, g5_optionPrice, g5_tax_yn, autoyn, data_created, data_creator, data_updater) VALUES (",
                                  "godo5_prod");

            sSql = sSql + " " + cmbGodo5_Key.SelectedValue.ToString();
            sSql = sSql + ", " + sPcode;
            sSql = sSql + ", '" + EscapeSql(_nRow["goodsNo"]?.ToString()) + "'";
            sSql = sSql + ", '" + EscapeSql(_nRow["sno"]?.ToString()) + "'";
            sSql = sSql + ", '" + EscapeSql(_nRow["goodsNm"]?.ToString()) + "'";
            sSql = sSql + ", '" + EscapeSql(_nRow["optionValue1"]?.ToString()) + "'";
            sSql = sSql + ", " + SqlNumber(_nRow["goodsPrice"]);
            sSql = sSql + ", " + SqlNumber(_nRow["fixedPrice"]);
            sSql = sSql + ", " + SqlNumber(_nRow["costPrice"]);
            if (_nRow["optionPrice"].ToString() == "")
                sSql = sSql + ", 0";
            else
                sSql = sSql + ", " + SqlNumber(_nRow["optionPrice"]);
            sSql = sSql + ", '" + EscapeSql(_nRow["taxFreeFl"]?.ToString()) + "'";
            sSql += ", 1";
            sSql += ", NOW()";
            sSql = sSql + ", " + GVar.LoginUser.UserCode.ToString();
            sSql = sSql + ", " + GVar.LoginUser.UserCode.ToString();
            sSql += " )";

            if (GVar.Db.ExecuteNonQuerySilent(sSql) < 0) return false;

            return true;
        }

        /// <summary>
        /// Reads the product's codes, name and norm from product_m and copies them into the grid
        /// row with syncstate 수동. AcceptChanges leaves the row Unchanged. When no product row comes
        /// back, the grid row stays as it was.
        /// </summary>
        private void MutilSyncSimpleProdAfter(DataRow _nRow, string sPcode)
        {
            string sSql = string.Empty;

            DataTable dt = null;
            
            sSql = "SELECT";
            sSql += " m.code AS pcode,";
            sSql += " m.code1 AS pcode1,";
            sSql += " m.code2 AS pcode2,";
            sSql += " m.name AS pname,";
            sSql += " m.norm AS pnorm";
            sSql += " FROM product_m AS m";
            sSql += " WHERE";
            sSql += " m.code = " + sPcode;

            dt = GVar.Db.GetDataTable(sSql, true, true);
            if(dt != null && dt.Rows.Count > 0)
            {
                _nRow["pcode"] = dt.Rows[0]["pcode"];
                _nRow["pcode1"] = dt.Rows[0]["pcode1"];
                _nRow["pcode2"] = dt.Rows[0]["pcode2"];
                _nRow["pname"] = dt.Rows[0]["pname"];
                _nRow["pnorm"] = dt.Rows[0]["pnorm"];
                _nRow["syncstate"] = "수동";
                _nRow.AcceptChanges();
            }

            
        }
        #endregion

    }
}
