/*
 * These handlers check whether the electronic tax invoices shown in dataGrid1 already have an
 * internal record in sale_tax_m, and create that record for revised invoices. They also handle a
 * few settings buttons. GetTaxCodeByMGMT is the single-row lookup shared by the check and create
 * buttons, where an empty result means no internal record. ViewInDBCheack matches every row of
 * m_dtTable in one query and stores a dbcheck code, which dataGrid1_CustomUnboundColumnData turns
 * into status text. The create handler reuses the member fields m_sTaxCngReason, m_sTaxCngAPPV and
 * m_sTaxCngDate for each selected row before building the change tables and saving.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.UserControls;
using MjLib;
using MjWpfForms;
using DevExpress.Xpf.Grid;
using System.Windows.Markup;
using System.Windows.Threading;

namespace J3Main
{
	public partial class ETaxV3ManageUC : MdiChildCommon
    {
        private void btnInDBChk_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("내부DB 생성 여부를 확인하시겠습니까?" + Environment.NewLine + "내부DB 미발행 건은 글자색이 빨간색으로 표시 됩니다.", "확인", MessageBoxButton.YesNo) == MessageBoxResult.No) return;

            // The selection count is converted to a double and passed to the progress dialog along
            // with its caption.
            double iRow = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            if (iRow <= 0)
            {
                MessageBox.Show("내부DB 생성 확인할 자료를 선택하세요.", "확인");
                return;
            }
            var frmPro = new ProgressDialog();
            frmPro.Show(this.Owner, "내부DB 생성 확인중...", iRow);

            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                DataRow drtable = drv.Row;
                // A blank approval number makes the lookup return "-1" rather than an empty
                // string, so such rows are never marked.
                string _MIDX = GetTaxCodeByMGMT(drtable["etaxbil_appv_no"].ToString());

                if (String.IsNullOrEmpty(_MIDX))
                {
                    drtable["indbcheck"] = "True";
                }
                // AcceptChanges runs on every selected row, marked or not, so the edited indbcheck
                // value is not left as a pending change.
                drtable.AcceptChanges();
                frmPro.Increase();
            }
            frmPro.Close();
            MessageBox.Show("내부DB 생성 확인이 완료되었습니다.", "완료");
        }

        /// <summary>
        /// Returns the midx text of the row found for the approval number, or an empty string when
        /// no row matches. A blank input shows a message and returns "-1", which callers treat as
        /// not missing.
        /// </summary>
        private string GetTaxCodeByMGMT(string sMGMT)
        {
            string returnStr = "";
            if (String.IsNullOrEmpty(sMGMT))
            {
                MessageBox.Show("관리번호가 공란입니다.");
                return "-1";
            }

            // Single quotes are doubled to keep the literal intact, so O'K becomes 'O''K'.
            String sql = "SELECT midx FROM sale_tax_m WHERE etax_appv_no = '" + sMGMT.Replace("'", "''") + "'";
            DataRow Ds = GVar.Db.GetDataRow(sql);

            if (Ds != null)
            {
                returnStr = Ds["midx"].ToString();
            }

            return returnStr;
        }

        private void btnInDbCreate_Click(object sender, RoutedEventArgs e)
        {
            if (MsgBox.ShowYesNo("선택된 수정 세금계산서 중 내부DB가 생성안된 건의 DB를 생성합니다. " + Environment.NewLine + Environment.NewLine + "생성 후 삭제는 불가능합니다. " + Environment.NewLine + Environment.NewLine + "진행하시겠습니까?") == MessageBoxResult.No)
                return;

            DataTable dt_taxsale = null;
            DataTable dt_change = null;
            DataTable dt_change_display = null;
            DataTable dttaxsend = null;

            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                // These member fields are cleared and then reassigned from each selected row, so
                // values from an earlier row do not carry over.
                if (m_sTaxCngReason != "")
                    m_sTaxCngReason = "";
                if (m_sTaxCngAPPV != "")
                    m_sTaxCngAPPV = "";
                if (m_sTaxCngDate != "")
                    m_sTaxCngDate = "";

                m_sTaxCngReason = drv.Row["etaxbil_rvs_cs_cd"].ToString();
                m_sTaxCngAPPV = drv.Row["etaxbil_appv_no"].ToString();
                // Converts write_dt into an eight-digit year-month-day string; a value that cannot
                // be parsed as a date throws.
                m_sTaxCngDate = Convert.ToDateTime(drv.Row["write_dt"].ToString()).ToString("yyyyMMdd");

                // Only rows with no internal record continue; rows that return "-1" for a blank
                // number are skipped.
                if (GetTaxCodeByMGMT(m_sTaxCngAPPV) == "")
                {
                    dt_taxsale = ModETax_OpenNet.OPNET_GetBillData(drv.Row["etaxbil_appv_no"].ToString()); //고친세금계산서 내용       
                    // Returning here stops the whole loop, and rows already saved earlier in the
                    // loop stay saved.
                    if (dt_taxsale == null) { MessageBox.Show("당초 전자세금계산서 자료를 가져오지 못했습니다!", J3Main.Properties.Resources.Str01055); return; }
                    DataRow _drTemp = dt_taxsale.Rows[0];
                    CheckAutoMinusTax(_drTemp["pubcode"].ToString());

                    dt_change_display = GetEtaxChangeDisPlayTable(dt_taxsale).Copy();
                    dt_change = GetEtaxChangeTable(dt_taxsale).Copy();
                    // Copies each computed remark into the display table by index, which relies on
                    // both tables having matching rows in the same order.
                    for (int i = 0; i < dt_change.Rows.Count; i++)
                    {
                        ModETax_OpenNet.GetChangeEtaxBigo(dt_change.Rows[i]);
                        dt_change_display.Rows[i]["remarks_m"] = dt_change.Rows[i]["remarks_m"];
                    }
                    dt_change_display.Rows[0]["sappvno"] = m_sTaxCngAPPV;
                    dt_change_display.AcceptChanges();
                    dt_change.Rows[0]["sappvno"] = m_sTaxCngAPPV;
                    dt_change.AcceptChanges();


                    // The send table is built from the display table, after the remarks and the
                    // approval number have been copied into it.
                    dttaxsend = GetEtaxChangeSendTable(dt_change_display).Copy();
                    dttaxsend.Rows[0]["sappvno"] = m_sTaxCngAPPV;

                    // Nothing is saved unless the row carries a revision reason code.
                    if (m_sTaxCngReason != "")
                    {
                        if (GMod.ConvertToInt(drv.Row["tot_amt"]) > 0)
                        {
                            // For a positive total, the original approval number is taken from the
                            // note by removing the prefix text, hyphens and the closing
                            // parenthesis. For example, 당초 승인번호(1234-5678) becomes 12345678, and
                            // its midx is then looked up.
                            string sMidx = GetTaxCodeByMGMT(drv.Row["etaxbil_note"].ToString().Replace("당초 승인번호(", "").Replace("-", "").Replace(")", ""));
                            dttaxsend.Rows[0]["midx"] = sMidx;
                            dttaxsend.AcceptChanges();
                        }

                        //수정세금계산서
                        SaveAutoNewTax(dttaxsend, false);
                        // After saving, indbcheck is set to "False" and committed so the row no
                        // longer shows as missing.
                        drv.Row["indbcheck"] = "False";
                        drv.Row.AcceptChanges();
                    }
                }
            }

            MessageBox.Show("내부DB 생성이 완료되었습니다.", "완료");
        }

        /// <summary>
        /// 메일서버 설정 액션
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMailSetting_Click(object sender, RoutedEventArgs e)
        {
            var dlgOption = new EmailSMTPOptionWindow() { Owner = Window.GetWindow(this) };
            this.Cursor = Cursors.Arrow;
            dlgOption.UserId = ModETax_OpenNet.OPNET_GetUserID();
            // Hyphens are removed and the rest is parsed as a double, so any other non-digit text
            // in the field throws.
            dlgOption.CompSn = double.Parse(this.txtOCompSn.Text.Replace("-", ""));
            dlgOption.ShowDialog();
        }

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The two flags are reloaded only when the dialog returns true. Each one defaults to
            // false when its key is absent: the first comes from the form's config and the second
            // from the global ConfigDB.
            bool? searchRet = new ETaxV3ManageSettingWindow(m_cfgForm) { Owner = Window.GetWindow(this) }.ShowDialog();

            if (searchRet == true)
            {
                this.m_bIsManualQuery = bool.Parse(m_cfgForm.GetValue("국세청_전자세금계산서_로그인_자동조회_사용안함", false.ToString()));
                this.m_bChangeDeleteSaleTax = bool.Parse(GVar.ConfigDB.GetValue("국세청_전자세금계산서_수정계산서발행시기존계산서미발행처리", false.ToString()));
            }
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("조회된 발행 내용 중에서 발행당시 공급자 종사업장번호기준으로 조회하는 기능입니다.");
        }

        private void cmbCName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An event with no removed items, such as the first selection being set, is not saved
            // to the config.
            if (e.RemovedItems.Count == 0)
                return;

            m_cfgForm.SetValue("거래처명_검색조건", this.cmbCName.SelectedIndex.ToString());
        }

        private void chkDBChk_Click(object sender, RoutedEventArgs e)
        {
            // Stores the checkbox state as text and then rebuilds the grid.
            m_cfgForm.SetValue("chkDBChk", chkDBChk.IsChecked.ToString());
            RefreshSheet();
        }

        /// <summary>
        /// Maps dbcheck values 0, 1 and 2 to their status text; DBNull or any other value shows an
        /// empty string.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {
                var szDBStatus = String.Empty;

                if (e.Column == this.col_dbchecknm)
                {
                    if (e.GetListSourceFieldValue("dbcheck") != DBNull.Value)
                    {
                        var iDBCheck = Convert.ToInt32(e.GetListSourceFieldValue("dbcheck"));

                        if (iDBCheck == 0)
                        {
                            szDBStatus = "미확인";
                        }
                        else if (iDBCheck == 1)
                        {
                            szDBStatus = "존재안함";
                        }
                        else if (iDBCheck == 2)
                        {
                            szDBStatus = "존재함";
                        }
                    }

                    e.Value = szDBStatus;
                }
            }

        }

        /// <summary>
        /// Builds a quoted, comma-separated IN list of all approval numbers and fetches the
        /// matching sale_tax_m rows in a single query.
        /// </summary>
        private void ViewInDBCheack()
        {
            var szAppvNos = string.Empty;
            var szSqlCommand = string.Empty;
            DataTable dtTaxM = null;

            foreach (DataRow drValue in m_dtTable.Rows)
            {
                if (szAppvNos.Length > 0)
                {
                    szAppvNos += ",";
                }

                szAppvNos += "'" + drValue["etaxbil_appv_no"].ToString().Replace("'", "''") + "'";

            }

            szSqlCommand = string.Format(@"SELECT a.midx, a.etax_appv_no FROM sale_tax_m AS a WHERE a.etax_appv_no IN ({0})", szAppvNos);
            dtTaxM = GVar.Db.GetDataTable(szSqlCommand);

            // Every row is first set to 1 (not found), and only matched rows are then raised to 2.
            m_dtTable.AsEnumerable().ToList().ForEach(r => r["dbcheck"] = 1);

            if (dtTaxM != null && dtTaxM.Rows.Count > 0)
            {
                // Each etax_appv_no may appear only once in the result because ToDictionary throws
                // on a repeated key, and midx must parse as an int.
                Dictionary<string, int> dictTaxCodeValue = dtTaxM.Rows.Cast<DataRow>().ToDictionary(r => r["etax_appv_no"].ToString(), r => int.Parse(r["midx"].ToString()));

                foreach (DataRow drValue in m_dtTable.Rows)
                {
                    string szAppvNo = drValue["etaxbil_appv_no"].ToString();
                    if (dictTaxCodeValue.ContainsKey(szAppvNo))
                    {
                        // Stores the matched midx in tax_midx so the row carries its internal
                        // record key.
                        drValue["tax_midx"] = dictTaxCodeValue[szAppvNo];
                        drValue["dbcheck"] = 2;
                    }
                }
            }

        }

    }
}
